/*
 * Connects a promotion game to a set of PHP endpoints using form posts, and to the Facebook SDK
 * for sharing. Each public Do method starts a coroutine. The coroutine builds a WWWForm with the
 * hash field and numbered f_campoN fields, waits for the WWW request, and then logs the reply or
 * raises one of three events. User data and draw replies arrive as text split on '#' into records
 * and on '@' into fields. House data travels as JSON. A winning draw goes straight on to saving
 * the draw, and sharing runs initialisation, login and share in turn.
 */
using System;
using Nortavex;
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// Requests run through StartCoroutine and Facebook setup happens in Start, so this must be an
/// enabled component on an active GameObject. Subscribe to an event before calling the matching Do
/// method, because each reply is handled only once.
/// </summary>
public class WebRequests : MonoBehaviour
{
	#region PROPERTIES
	//  C O M U N I C A Ç Ã O   C O M    P H P
	public string Host, Username, Password;                                             // ENDEREÇO WEB DE COMUNICAÇÃO
    public delegate void OnRequestUserData(BdData data);
    public delegate void OnRequestSorteio(bool ganhou);
    public delegate void OnRestoreHouse(HouseData house);
    public event OnRequestUserData Evt_OnRequestUserData;
    public event OnRequestSorteio Evt_OnRequestSorteio;
    public event OnRestoreHouse Evt_OnRestoreHouse;
    public string hash = "YOUR_APP_ID";//ID único deste aplicativo
    public string salt = "YOUR_SALT";//Senha
    /// <summary>
    /// Scratch buffers that every parse overwrites. Replies never interleave here, because each
    /// parse loop runs to completion without yielding.
    /// </summary>
    private string[] campos;// campos bady que vem do servidor
    private string[] linhas;
    /// <summary>
    /// Neither separator may appear inside any field value that the server sends back.
    /// </summary>
    private char splitCampos = '@';//separador de campos NÃO USE ESTE NA MONTAGEM DOS DADOS
    private char splitLinhas = '#';//separador de linhas
    
    [Header("-------- URL PAGINAS -----------")]
    public string urlGetUserData = "https://games.example/p938/mass/unity/unity_requestData.php";
    public string urlSorteio = "https://games.example/p938/mass/unity/unity_requestSorteio.php";
    public string urlSaveSorteio = "https://games.example/p938/mass/unity/unity_saveSorteio.php";
	public string urlSaveUserData = "https://games.example/p938/mass/unity/unity_saveData.php";
    public string[] urlFacebook = { "http://games.example/p938/mass/unity/unity_facebookWin.html",
                                    "http://games.example/p938/mass/unity/unity_facebook.html"};
    public string urlSaveHouse = "https://games.example/p938/mass/unity/unity_saveHouse.php";
    public string urlLoadHouse = "https://games.example/p938/mass/unity/unity_loadHouse.php";

    /// <summary>
    /// Set before login and read later in ShareViaDialog, because the login callback cannot carry
    /// this value.
    /// </summary>
    bool shareTempGanhou = false;
    private List<string> readPermission = new List<string>()
    {
        "public_profile",
        "user_friends"
    };

    static FacebookDelegate<IShareResult> cl = null;
    static FacebookDelegate<IShareResult> cm = null;
	#endregion
    #region FACEBOOK
    void Start()
    {
        // If the SDK is already initialised, as when this component starts again, only the app
        // activation event is sent.
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, onHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }
    /// <summary>
    /// Passed to FB.Init as the hide handler. It sets timeScale to 0 when the game is hidden and to
    /// 1 when it is shown, so any other timeScale in use is replaced on resume.
    /// </summary>
    void onHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            Debug.Log("Initialized !");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK!");
        }
    }

    /// <summary>
    /// With an existing session it shares at once. Otherwise the share waits for LoginCallback.
    /// </summary>
    void LoginFB()
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("Logged In !");
            ShareViaDialog();
        }
        else
        {
            FB.ActivateApp();
            FB.LogInWithReadPermissions(readPermission, LoginCallback);
        }
    }

    /// <summary>
    /// Checks FB.IsLoggedIn instead of the result, so a cancel and an error are both logged as a
    /// cancel, and nothing is shared.
    /// </summary>
    void LoginCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("Logged In Successfully!");
            ShareViaDialog();
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }

    /// <summary>
    /// Both branches post the same link, title and text; only the image differs, with the winner
    /// picture used when shareTempGanhou is true. A share counts as posted only when the result has
    /// no error text and was not cancelled, and either outcome is only logged.
    /// </summary>
    void ShareViaDialog()
    {
        if (FB.IsLoggedIn)
        {
            if (shareTempGanhou)
            {
                FB.ShareLink(new Uri("http://www.promo.example/site/default.aspx"),
                             "Promoção De Casa Cheia Bancoria Cartões", "Cadastre seu cartão e concorra a prêmios para encher a sua casa.",
                             new Uri("http://games.example/p938/mass/unity/imagens/facebook_ganhou_large.png"),
                             callback: (IShareResult result) =>
                             {
                                 if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                                 {
                                     Debug.Log("Story Posted Successfully!");
                                 }
                                 else
                                 {
                                     Debug.Log("Error Occured!");
                                 }
                             });
            }
            else
            {
                FB.ShareLink(new Uri("http://www.promo.example/site/default.aspx"),
                             "Promoção De Casa Cheia Bancoria Cartões", "Cadastre seu cartão e concorra a prêmios para encher a sua casa.",
                             new Uri("http://games.example/p938/mass/unity/imagens/facebook_participou_large.png"),
                             callback: (IShareResult result) =>
                             {
                                 if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                                 {
                                     Debug.Log("Story Posted Successfully!");
                                 }
                                 else
                                 {
                                     Debug.Log("Error Occured!");
                                 }
                             });
            }
        }
    }

    public void DoFacebook(bool ganhou)
    {
        StartCoroutine(Facebook(ganhou));
    }
    /// <summary>
    /// The flag is stored first because LoginFB may finish later in LoginCallback, which reads it.
    /// The end-of-frame wait only ends the coroutine; the share is not awaited.
    /// </summary>
    IEnumerator Facebook(bool ganhou)
    {
        shareTempGanhou = ganhou;
        LoginFB();
        yield return new WaitForEndOfFrame();
    }
    #endregion
    #region USER DATA
    /// <summary>
    /// Solicita os dados, vindo de texto e monta a partir daqui em uma classe, pronta para ser utilizada.
    /// Após ser criada a linha no DATA ela será invocada.
    /// </summary>
    public void DoRequestUserData(int id, int idCartao)
    {
        StartCoroutine(RequestUserData(id, idCartao));
    }
    /// <summary>
    /// Each record needs at least 19 '@'-separated fields in this fixed order, and every numeric
    /// field must pass int.Parse. Otherwise an exception stops the coroutine before any event
    /// fires.
    /// </summary>
    IEnumerator RequestUserData(int id,int idCartao)
    {
        WWWForm form = new WWWForm();
        form.AddField("f_hash", hash);//hash de conexão
        form.AddField("f_campo0", id);//data recebida 
        form.AddField("f_campo1", idCartao);//data recebida 
        WWW w = new WWW(urlGetUserData, form);
        yield return w;
        // On a request error listeners receive null, so handlers must treat null as a failed load.
        if (w.error != null)
        {
            Debug.Log(w.error);
            if (Evt_OnRequestUserData != null)
                Evt_OnRequestUserData(null);                  
        }
        else
        {
            // Stays null when the reply has no records, so an empty body also reaches listeners as
            // null.
            BdData userData = null;
            string dadosRetornados = w.text;
            linhas = dadosRetornados.Split(new char[] { splitLinhas }, System.StringSplitOptions.RemoveEmptyEntries); 
            // A new BdData is built for each record, so only the last record is delivered. For
            // example, the reply "1@...#2@..." yields the user whose id is 2.
            for (int i = 0; i < linhas.Length; i++)
            {
                // Split keeps empty fields, so "a@@b" gives an empty middle field. That is
                // harmless for a text field but makes int.Parse throw on a numeric one.
                campos = linhas[i].Split(splitCampos);
                userData = new BdData();
                userData.id         = int.Parse(campos[0]);
                userData.controle   = campos[1];
                userData.nome       = campos[2];
                userData.cartao     = int.Parse(campos[3]);
                userData.fundo      = int.Parse(campos[4]);
                userData.casal      = int.Parse(campos[5]);
                userData.solteiro   = int.Parse(campos[6]);
                userData.sala       = int.Parse(campos[7]);
                userData.cozinha    = int.Parse(campos[8]);
                userData.banheiro   = int.Parse(campos[9]);
                userData.externa    = int.Parse(campos[10]);
                userData.nSorte     = int.Parse(campos[11]);
                userData.vBrinde    = int.Parse(campos[12]);
                userData.pontos     = int.Parse(campos[13]);
                userData.obs        = campos[14];
                userData.face       = int.Parse(campos[15]);
                userData.origem     = campos[16];
                userData.timeStamp = campos[17];
                userData.currentTimeStamp = campos[18];
            }
            if (Evt_OnRequestUserData != null)
                Evt_OnRequestUserData(userData);                  
        }
        w.Dispose();
    }

	public void DoRequestSorteioValeBrinde(string data)
	{
		StartCoroutine (RequestSorteioValeBrinde(data));
	}
    /// <summary>
    /// A record whose first field is "Perdeu" is a loss. Otherwise fields 0 to 3 hold the draw date
    /// as day/month/year, the draw time as hours 'h' minutes, today's date as year-month-day, and
    /// the current time as hours:minutes.
    /// </summary>
    IEnumerator RequestSorteioValeBrinde(string data)
    {
        WWWForm form = new WWWForm();
        form.AddField("f_hash", hash);//hash de conexão
		form.AddField("f_campo1", data);

        WWW w = new WWW(urlSorteio, form);
        yield return w;
        if (w.error != null)
        {
            Debug.Log(w.error);
            if (Evt_OnRequestSorteio != null)
                Evt_OnRequestSorteio(false);//perdeu
        }
        else
        {
            string dadosRetornados = w.text;
            // A blank body reports a loss here, but parsing continues below. An empty string
            // splits into no records, so nothing else fires.
            if (w.text.Trim() == string.Empty)
            {
                if (Evt_OnRequestSorteio != null)
                    Evt_OnRequestSorteio(false);//perdeu    
            }
            linhas = dadosRetornados.Split(new char[] { splitLinhas }, System.StringSplitOptions.RemoveEmptyEntries);
            // The event is raised once per record, so a reply with several records fires it
            // several times.
            for (int i = 0; i < linhas.Length; i++)
            {
                campos = linhas[i].Split(splitCampos);
                if (campos[0] == "Perdeu")
                {
                    if (Evt_OnRequestSorteio != null)
                        Evt_OnRequestSorteio(false);//perdeu                                                        
                }
                else
                {
                    string[] splitedData = campos[0].Split('/');//dia/mes/ano do banco de sorteio
                    string[] splitedHora = campos[1].Split('h');//hora que o sorteio acontece
                    string[] splitedDataNow = campos[2].Split('-');//ano-mes-dia atual
                    string[] splitedHoraNow = campos[3].Split(':');//hora atual
                    bool won = false;
                    // The draw parts [day, month, year] are compared with the current parts in
                    // reverse order. Any mismatch means a loss whatever the time.
                    if(int.Parse(splitedData[0]) == int.Parse(splitedDataNow[2]) &&
                    int.Parse(splitedData[1]) == int.Parse(splitedDataNow[1]) &&
                    int.Parse(splitedData[2]) == int.Parse(splitedDataNow[0]))
                    {
                        DateTime horaGanhar = new DateTime(int.Parse(splitedData[2]), int.Parse(splitedData[1]), int.Parse(splitedData[0]), int.Parse(splitedHora[0]), int.Parse(splitedHora[1]), 0);
                        DateTime horaAtual = new DateTime(int.Parse(splitedData[2]), int.Parse(splitedData[1]), int.Parse(splitedData[0]), int.Parse(splitedHoraNow[0]), int.Parse(splitedHoraNow[1]), 0);
                        // Compare returns zero or less when the draw time is not after the current
                        // time. With draw "14h30", the current time "14:45" wins and "14:29"
                        // loses. Seconds are set to zero, so "14:30" also wins.
                        if (DateTime.Compare(horaGanhar, horaAtual) <= 0)//menor, igual ou maior que zero significam status respectivos de atrasado/passado, atualizado ou adiantado
                        {
                            won = true;
                        }
                    }
					if(won)	
					{
                        if (Evt_OnRequestSorteio != null)
						    Evt_OnRequestSorteio (true);//ganhou     
						// Listeners hear of the win before the save is sent. The save takes the
						// user id and selected card from GameManager's current player, not from
						// this request.
						DoSendSorteio (Nortavex.GameManager.instance.playerData.bdData.id, Nortavex.GameManager.instance.playerData.selectedCard, data);
					}
					else 
					{
                        if (Evt_OnRequestSorteio != null)
                            Evt_OnRequestSorteio(false);//perdeu                        
                    }
                }                
            }
        }
        w.Dispose();
    }

    public void DoSendSorteio(int userId, int userCartao, string data)
    {
        StartCoroutine(SendSorteio(userId, userCartao,data));
    }
    /// <summary>
    /// Records a won draw. On any request error it waits 0.1 seconds and starts a fresh coroutine
    /// with the same arguments, so it keeps posting until one succeeds. On success the reply is
    /// neither read nor logged.
    /// </summary>
    IEnumerator SendSorteio(int userId, int userCartao, string data)
    {
        WWWForm form = new WWWForm();
        form.AddField("f_hash", hash);
        form.AddField("f_campo0", userId);
        form.AddField("f_campo1", userCartao);
        form.AddField("f_campo2", data);

        WWW w = new WWW(urlSaveSorteio, form);
        yield return w;
        if (w.error != null)
        {
            Debug.Log(w.error);
            yield return new WaitForSeconds(0.1f);
            DoSendSorteio(userId, userCartao, data);
        }
        w.Dispose();
    }

    /// <summary>
    /// Envia todos os dados da classe para a web
    /// </summary>
    /// <param name="user"></param>
    public void DoSendData(BdData user)
    {
        StartCoroutine(SendUserData(user));
    }
    /// <summary>
    /// Fields f_campo0 to f_campo15 follow the BdData order. controle, timeStamp and
    /// currentTimeStamp are not sent. The reply or error is only logged, so callers get no signal.
    /// </summary>
    IEnumerator SendUserData(BdData user)
    {
        yield return new WaitForEndOfFrame();
        WWWForm form = new WWWForm();
        form.AddField("f_hash", hash);//hash de conexão
        form.AddField("f_campo0", user.id);
        form.AddField("f_campo1", user.nome);
        form.AddField("f_campo2", user.cartao);
        form.AddField("f_campo3", user.fundo);
        form.AddField("f_campo4", user.casal);
        form.AddField("f_campo5", user.solteiro);
        form.AddField("f_campo6", user.sala);
        form.AddField("f_campo7", user.cozinha);
        form.AddField("f_campo8", user.banheiro);
        form.AddField("f_campo9", user.externa);
        form.AddField("f_campo10", user.nSorte);
        form.AddField("f_campo11", user.vBrinde);
        form.AddField("f_campo12", user.pontos);
        form.AddField("f_campo13", user.obs);
        form.AddField("f_campo14", user.face);
        form.AddField("f_campo15", user.origem);
        // Fixed values 1 and 0 are sent whatever the user's data holds.
        form.AddField("f_campo16", 1);//VAI SER TRABOCADO NO BD E NÃO AQUI é importante para fazer o query de atualizar
        form.AddField("f_campo17", 0);//VAI SER TRABOCADO NO BD E NÃO AQUI é importante para fazer o query de atualizar
        WWW w = new WWW(urlSaveUserData, form);
        yield return w;
        if (w.error != null)
        {
            Debug.Log(w.error);
        }
        else
        {
            Debug.Log(w.text);
        }
        w.Dispose();
        yield return new WaitForEndOfFrame();
    }
    #endregion

    #region HOUSE SAVE/LOAD
    public void DoSaveHouse(int userId, int userCartao, HouseData data)
    {
        StartCoroutine(SendSaveHouse(userId, userCartao, data));
    }
    /// <summary>
    /// After a 0.1-second wait it posts the ids and the whole HouseData as one Json.NET string in
    /// f_campo2. The reply is only logged and no event is raised.
    /// </summary>
    IEnumerator SendSaveHouse(int userId, int userCartao, HouseData data)
    {
        yield return new WaitForSeconds(0.1f);
        WWWForm form = new WWWForm();
        form.AddField("f_hash", hash);
        form.AddField("f_campo0", userId);
        form.AddField("f_campo1", userCartao);
        string serialized = JsonConvert.SerializeObject(data);
        form.AddField("f_campo2", serialized);
        WWW w = new WWW(urlSaveHouse, form);
        yield return w;
        if (w.error != null)
        {
            Debug.Log(w.error);
        }
        else
        {
            Debug.Log(w.text);
        }
        w.Dispose();
        yield return new WaitForEndOfFrame();
    }

    public void DoRestoreHouse(int userId, int userCartao)
    {
        StartCoroutine(RestoreSaveHouse(userId, userCartao));
    }
    /// <summary>
    /// Loads the saved house for a user and card and passes it to Evt_OnRestoreHouse. On a request
    /// error or a blank body, listeners get a default house of six new ComodoData rooms. Otherwise
    /// the reply is deserialised from JSON.
    /// </summary>
    IEnumerator RestoreSaveHouse(int userId, int userCartao)
    {
        yield return new WaitForEndOfFrame();
        WWWForm form = new WWWForm();
        form.AddField("f_hash", hash);
        form.AddField("f_campo0", userId);
        form.AddField("f_campo1", userCartao);
        WWW w = new WWW(urlLoadHouse, form);
        yield return w;
        if (w.error != null)
        {
            Debug.Log(w.error);
            // On error, the default is built only when a listener exists, since it has no other
            // use here.
            if(Evt_OnRestoreHouse != null)
            {
                HouseData data = new HouseData();
                data.comodos = new ComodoData[] { new ComodoData(), new ComodoData(), new ComodoData(), new ComodoData(), new ComodoData(), new ComodoData() };
                Evt_OnRestoreHouse(data);
            }
        }
        else
        {           
            HouseData data = new HouseData();
            data.comodos = new ComodoData[] { new ComodoData(), new ComodoData(), new ComodoData(), new ComodoData(), new ComodoData(), new ComodoData() };
            string serialized = w.text;
            // A non-blank body replaces the default entirely, so the rooms come only from the
            // JSON. Malformed JSON throws and stops the coroutine before the event.
            if(serialized.Trim() != string.Empty) data = JsonConvert.DeserializeObject<HouseData>(serialized);
            if (Evt_OnRestoreHouse != null)
                Evt_OnRestoreHouse(data);
        }
        w.Dispose();
    }
    #endregion
}
