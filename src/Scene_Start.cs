/*
 * Drives the start scene's page flow from login to prize draw, showing one CanvasGroup page at a
 * time through ChangePage and keeping progress in Nortavex.GameManager.instance.playerData. A
 * login result leads to card selection, and choosing a card requests the user's BdData and then
 * restores the saved house. From there the player picks a house type, opens the house, opens one
 * room, finishes it and runs the draw. The room buttons' lock and complete states, and the house
 * type, are derived from BdData fields. EndGame writes the updated progress and house back through
 * bdRequest, then reloads "_Start" after the fade.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

public class Scene_Start : MonoBehaviour
{
	/// <summary>
	/// Pages indexed by the integer value of GameState; ChangePage shows only the entry whose
	/// position equals that value.
	/// </summary>
	public CanvasGroup[] gamePages;
	public const float FADE_TIME = 0.65f;

	public GameObject blocker;

	/// <summary>
	/// Draw result, set by ReturnRequestSorteio and read by EndGame to decide whether vBrinde is
	/// incremented.
	/// </summary>
	bool tempGanhou;
	/// <summary>
	/// Set by Compartilhar just before it calls EndGame, where it adds the extra face and nSorte
	/// counts.
	/// </summary>
	bool tempCompartilhou;

	public Transform cameraPivot;

	public GameObject popupBloqueio;

	[Header("------------- TELA LOGIN -----------------")]
	public InputField[] loginFields;
	public Button btConfirmLogin;
	public GameObject popupLoginFailed;
	string siteCadastro = "https://www.promo-site.example/cadastro.aspx?origem=Cadastro_APP";
	string siteTermos = "https://www.promo-site.example/regulamento2.aspx";

	[Header("------------- TELA CARTAO -----------------")]
	public Dropdown dpCards;
	public Button btConfirmCard;
	public Text txtName;

	[Header("------------- TELA LEVEL SELECT -----------------")]
	public Text txtOla;
	public Text txtCardEnd;
	public bool lockSelectedType;
	public int currentSelectedType;
	public Text headerNameSelected;
	public Image imageSelectedLevel;
	public Sprite[] typesImages;
	public GameObject[] btsSelectComodo;
	public GameObject[] btsContinueComodo;

	[Header("------------- TELA Select Comodo -----------------")]
	public Transform refCamera;
	public GameObject[] canvas3d;
	public GameObject[] paredes;
	public Text headerNameSelected1;
	public Text[] txtPoints;

	public GameObject groupCasas;
	public GameObject[] casas;

	public GameObject[] telasAjuda;

	[Header("------------- TELA Comodos -----------------")]
	public HouseController houseController; 
	public HouseData houseData; 
	public CameraControls cameraControls;
	public UIBtSelectComodo[] btsCasal;
	public UIBtSelectComodo[] btsSolteiro;
	public UIBtSelectComodo[] btsSala;
	public UIBtSelectComodo[] btsCozinha;
	public UIBtSelectComodo[] btsBanheiro;
	public UIBtSelectComodo[] btsExterna;

	public Transform[] refPosComodo;
	public Transform[] refPosComodo2;
	public Transform[] refPosComodo3;

	public GameObject[] comodosCasal;
	public GameObject[] comodosSolteiro;
	public GameObject[] comodosSala;
	public GameObject[] comodosCozinha;
	public GameObject[] comodosBanheiro;
	public GameObject[] comodosExterna;

	/// <summary>
	/// Room index from OpenComodo (0 to 5); EndGame marks that room complete, and while it is still
	/// -1 no room flag is set.
	/// </summary>
	int tempSelectedComodo = -1;

	[Header("------------- TELAS PREMIACAO -----------------")]
	public Image bau;
	public Sprite bauAberto;
	public GameObject[] winScreens;
	public GameObject[] loseScreens;

	/// <summary>
	/// Builds a fixed successful LoginData with two cards and hands it straight to the login
	/// handler without a network request; the handler removes the subscription added here.
	/// </summary>
	public void GoToCardList()
	{
		Nortavex.GameManager.instance.loginRequest.Evt_OnLoginRequest += LoginRequest_Evt_OnLoginRequest;

		blocker.SetActive(true);
		LoginData tempData = new LoginData();
		tempData.idPessoa = "1";
		tempData.nome = "Testador 1";
		tempData.email = "tester@mail.example";
		tempData.mensagem = "Sucesso";
		tempData.cardList = new List<CardData>();
		CardData card1 = new CardData();
		card1.idCartao = "1";
		card1.startCartao = "1111";
		card1.endCartao = "1234";
		tempData.cardList.Add(card1);

		CardData card2 = new CardData();
		card2.idCartao = "2";
		card2.startCartao = "2222";
		card2.endCartao = "5678";
		tempData.cardList.Add(card2);

		LoginRequest_Evt_OnLoginRequest(tempData);
	}



	void OpenPopupFailed()
	{
		popupLoginFailed.SetActive(true);
	}
	void ClosePopupFailed()
	{
		popupLoginFailed.SetActive(false);
	}

	/// <summary>
	/// A stored login with a non-empty idPessoa skips the login page and goes directly to the card
	/// page through the normal login handler.
	/// </summary>
	void Start ()
	{
		if(Nortavex.GameManager.instance.playerData.loginInfo.idPessoa != string.Empty)
		{
			LoginRequest_Evt_OnLoginRequest(Nortavex.GameManager.instance.playerData.loginInfo);
		}
		else
		{
			Nortavex.GameManager.instance.currentState = GameState.PageLogin;
		}
	}

	/// <summary>
	/// Button states and point labels are recomputed every frame rather than on input events.
	/// </summary>
	void Update()
	{
		FilterButtons();
	}

	void FilterButtons()
	{
		if(loginFields[0].text.Trim() == string.Empty || loginFields[1].text.Trim() == string.Empty)
		{
			btConfirmLogin.interactable = false;
		}
		else
		{
			btConfirmLogin.interactable = true;
		}

		// Dropdown option 0 is the placeholder that FillCardInfo adds, so a card is only
		// confirmable from index 1 upward.
		if(dpCards.value <= 0)
		{
			btConfirmCard.interactable = false;
		}
		else
		{
			btConfirmCard.interactable = true;
		}

		// Every points label shows the same BdData.pontos value, and the labels are left unchanged
		// until BdData has been loaded.
		for (int i = 0; i < txtPoints.Length; i++)
		{
			if(Nortavex.GameManager.instance.playerData != null)
			{
				if (Nortavex.GameManager.instance.playerData.bdData != null)
				{
					txtPoints[i].text = Nortavex.GameManager.instance.playerData.bdData.pontos.ToString();
				}
			}
		}
	}

	public void OpenCadastro()
	{
		Application.OpenURL(siteCadastro);
	}

	public void OpenTermosCondicoes()
	{
		Application.OpenURL(siteTermos);
	}

	/// <summary>
	/// Subscribes before sending, so the response reaches LoginRequest_Evt_OnLoginRequest, which
	/// unsubscribes itself; the blocker stays up until then.
	/// </summary>
	public void DoLogin()
	{
		Nortavex.GameManager.instance.loginRequest.Evt_OnLoginRequest += LoginRequest_Evt_OnLoginRequest;
		Nortavex.GameManager.instance.loginRequest.DoRequestLogin(loginFields[0].text,loginFields[1].text);
		blocker.SetActive(true);
	}

	/// <summary>
	/// Any message other than "Sucesso" counts as failure: the error popup shows and closes itself
	/// after 5 seconds. On success a fresh PlayerData replaces any earlier one.
	/// </summary>
	void LoginRequest_Evt_OnLoginRequest (LoginData data)
	{
		blocker.SetActive(false);
		Nortavex.GameManager.instance.loginRequest.Evt_OnLoginRequest -= LoginRequest_Evt_OnLoginRequest;

		if(data.mensagem == "Sucesso")
		{
			Nortavex.GameManager.instance.playerData = new PlayerData ();
			Nortavex.GameManager.instance.playerData.loginInfo = data;
			ChangePage (GameState.PageCartao);
			FillCardInfo ();
		}
		else
		{
			OpenPopupFailed();
			Invoke("ClosePopupFailed",5f);
		}
	}

	/// <summary>
	/// Option 0 is a placeholder and option i+1 is cardList[i], showing only the card's last
	/// digits; DoSelectCard relies on this offset.
	/// </summary>
	public void FillCardInfo()
	{
		txtName.text = "Bem vindo(a) "+Nortavex.GameManager.instance.playerData.loginInfo.nome;
		dpCards.ClearOptions ();
		dpCards.AddOptions (new List<string>(1) { "Selecione o seu cartão..." });
		for (int i = 0; i < Nortavex.GameManager.instance.playerData.loginInfo.cardList.Count; i++)
		{
			dpCards.AddOptions (new List<string> (1) {"xxxx.xxxx.xxxx. "+Nortavex.GameManager.instance.playerData.loginInfo.cardList[i].endCartao});
		}
		dpCards.RefreshShownValue ();
	}

	public void DoSelectCard()
	{
		// Subtracts 1 to skip the placeholder; for example dropdown value 2 selects cardList[1]
		// and stores its idCartao parsed as an int.
		Nortavex.GameManager.instance.playerData.selectedCard = int.Parse(Nortavex.GameManager.instance.playerData.loginInfo.cardList[dpCards.value - 1].idCartao);
		Nortavex.GameManager.instance.bdRequest.Evt_OnRequestUserData += BdRequest_Evt_OnRequestUserData;
		Nortavex.GameManager.instance.bdRequest.DoRequestUserData (int.Parse(Nortavex.GameManager.instance.playerData.loginInfo.idPessoa),Nortavex.GameManager.instance.playerData.selectedCard);
	}

	/// <summary>
	/// A null result means no stored record, so a new BdData is built from the login's name and
	/// idPessoa. Either way the selected card is attached, and the house restore is requested
	/// afterwards with the resulting id and card.
	/// </summary>
	void BdRequest_Evt_OnRequestUserData (BdData data)
	{
		Nortavex.GameManager.instance.bdRequest.Evt_OnRequestUserData -= BdRequest_Evt_OnRequestUserData;

		if(data != null)
		{
			Nortavex.GameManager.instance.playerData.bdData = data;
			Nortavex.GameManager.instance.playerData.bdData.cartao = Nortavex.GameManager.instance.playerData.selectedCard;
			ChangePage (GameState.PageInstrucoes);
		}
		else
		{
			Nortavex.GameManager.instance.playerData.bdData = new BdData();
			Nortavex.GameManager.instance.playerData.bdData.nome = Nortavex.GameManager.instance.playerData.loginInfo.nome;
			Nortavex.GameManager.instance.playerData.bdData.id = int.Parse(Nortavex.GameManager.instance.playerData.loginInfo.idPessoa);
			Nortavex.GameManager.instance.playerData.bdData.cartao = Nortavex.GameManager.instance.playerData.selectedCard;
			ChangePage (GameState.PageInstrucoes);
		}

		Nortavex.GameManager.instance.bdRequest.Evt_OnRestoreHouse += BdRequest_Evt_OnRestoreHouse;
		Nortavex.GameManager.instance.bdRequest.DoRestoreHouse(Nortavex.GameManager.instance.playerData.bdData.id,Nortavex.GameManager.instance.playerData.bdData.cartao);
	}

	/// <summary>
	/// Keeps the restored house so OpenComodo can hand it to houseController again later.
	/// </summary>
	void BdRequest_Evt_OnRestoreHouse (HouseData house)
	{
		Nortavex.GameManager.instance.bdRequest.Evt_OnRestoreHouse -= BdRequest_Evt_OnRestoreHouse;

		houseData = house;
		houseController.SetData(house);
	}

	/// <summary>
	/// fundo holds the chosen house type plus one, as written by EndGame, and 0 when no house is in
	/// progress. With 0 the select buttons show; otherwise the continue buttons show and the type
	/// is fixed, so fundo 2 gives type 1.
	/// </summary>
	public void DoEndInstrucoes()
	{
		if(Nortavex.GameManager.instance.playerData.bdData.fundo == 0)
		{
			for (int i = 0; i < btsSelectComodo.Length; i++)
			{
				btsSelectComodo[i].SetActive(true);
			}
			for (int i = 0; i < btsContinueComodo.Length; i++)
			{
				btsContinueComodo[i].SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < btsSelectComodo.Length; i++)
			{
				btsSelectComodo[i].SetActive(false);
			}
			for (int i = 0; i < btsContinueComodo.Length; i++)
			{
				btsContinueComodo[i].SetActive(true);
			}
			currentSelectedType = Nortavex.GameManager.instance.playerData.bdData.fundo-1;
		}

		UpdateLevels();
		ChangePage (GameState.PageTipoSelect);
	}

	void UpdateLevels()
	{
		txtOla.text = Nortavex.GameManager.instance.playerData.loginInfo.nome+",";
		// The points and card ending are inserted into rich-text size and colour tags.
		txtCardEnd.text = string.Format("Você possui <size=24><color=#FF8E10FF> {0} </color></size> pontos e esta participando com o cartão de final <size=24><color=#FF8E10FF> {1} </color></size>.",
			Nortavex.GameManager.instance.playerData.bdData.pontos.ToString(),
		Nortavex.GameManager.instance.playerData.loginInfo.RequestData(Nortavex.GameManager.instance.playerData.selectedCard).endCartao);

		switch (currentSelectedType)
		{
		case 0:
			headerNameSelected.text = "CIDADE";
			break;
		case 1:
			headerNameSelected.text = "PRAIA";
			break;
		case 2:
			headerNameSelected.text = "CAMPO";
			break;
		}
		// currentSelectedType must be 0 to 2 here, because typesImages is indexed by it.
		imageSelectedLevel.sprite = typesImages[currentSelectedType];
	}

	public void ChangeSelectedType(int cmd)
	{
		// Steps the type and wraps within 0 to 2; for example 0 with cmd -1 becomes 2, and 2 with
		// cmd +1 becomes 0.
		currentSelectedType += cmd;
		if (currentSelectedType < 0)
			currentSelectedType = 2;
		else if (currentSelectedType > 2)
			currentSelectedType = 0;

		UpdateLevels ();
	}

	/// <summary>
	/// Restores the whole-house view: camera at refCamera, 3D canvases and walls visible, and only
	/// the house matching the current type active. It then recomputes every room button from BdData
	/// before switching to the house page.
	/// </summary>
	public void OpenCasa()
	{
		cameraPivot.position = refCamera.position;
		for (int i = 0; i < canvas3d.Length; i++)
		{
			canvas3d[i].SetActive(true);
		}
		for (int i = 0; i < paredes.Length; i++)
		{
			paredes[i].SetActive(true);
		}


		groupCasas.SetActive(true);
		
		for (int i = 0; i < casas.Length; i++)
		{
			if(i == currentSelectedType)
			{
				casas[i].SetActive(true);
			}
			else
			{
				casas[i].SetActive(false);
			}
		}
        
		// The other five room arrays are indexed with comodosCasal's length, so each must be at
		// least that long; the same holds for the button arrays below with btsCasal.
		for (int i = 0; i < comodosCasal.Length; i++)
		{
			comodosCasal[i].SetActive(true);
			comodosSolteiro[i].SetActive(true);
			comodosSala[i].SetActive(true);
			comodosCozinha[i].SetActive(true);
			comodosBanheiro[i].SetActive(true);
			comodosExterna[i].SetActive(true);
		}

		// An empty timeStamp means no room has been played yet, so all rooms start unlocked.
		if (Nortavex.GameManager.instance.playerData.bdData.timeStamp == string.Empty)
		{
			for (int i = 0; i < btsCasal.Length; i++)
			{
				btsCasal[i].Set(false,false);
				btsSolteiro[i].Set(false,false);
				btsSala[i].Set(false,false);
				btsCozinha[i].Set(false,false);
				btsBanheiro[i].Set(false,false);
				btsExterna[i].Set(false,false);
			}
		}
		else
		{
			System.DateTime timeStamp = System.DateTime.ParseExact(Nortavex.GameManager.instance.playerData.bdData.timeStamp,"yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			System.DateTime timeCurrent = System.DateTime.ParseExact(Nortavex.GameManager.instance.playerData.bdData.currentTimeStamp,"yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			// The stored date is truncated to midnight and moved one day ahead. A stamp from day D
			// unlocks the rooms only when the server's current date is D+1 or later; otherwise the
			// block popup shows and every button gets the tomorrow state.
			timeStamp = new System.DateTime(timeStamp.Year,timeStamp.Month,timeStamp.Day).AddDays(1);

			Debug.Log(timeStamp);
			Debug.Log(timeCurrent);

			if(System.DateTime.Compare(timeStamp,timeCurrent) <= 0)
			{
				popupBloqueio.SetActive(false);

				for (int i = 0; i < btsCasal.Length; i++)
				{
					btsCasal[i].Set(false,false);
					btsSolteiro[i].Set(false,false);
					btsSala[i].Set(false,false);
					btsCozinha[i].Set(false,false);
					btsBanheiro[i].Set(false,false);
					btsExterna[i].Set(false,false);
				}
			}
			else
			{
				popupBloqueio.SetActive(true);

				for (int i = 0; i < btsCasal.Length; i++)
				{
					btsCasal[i].Set(false,true);
					btsSolteiro[i].Set(false,true);
					btsSala[i].Set(false,true);
					btsCozinha[i].Set(false,true);
					btsBanheiro[i].Set(false,true);
					btsExterna[i].Set(false,true);
				}
			}
		}

		//Bloqueia todos os ambientes que ja foram completos
		if(Nortavex.GameManager.instance.playerData.bdData.casal == 1)
		{
			for (int i = 0; i < btsCasal.Length; i++)
			{
				btsCasal[i].Set(true,false);
			}
		}
		if(Nortavex.GameManager.instance.playerData.bdData.solteiro == 1)
		{
			for (int i = 0; i < btsSolteiro.Length; i++)
			{
				btsSolteiro[i].Set(true,false);
			}
		}
		if(Nortavex.GameManager.instance.playerData.bdData.sala == 1)
		{
			for (int i = 0; i < btsSala.Length; i++)
			{
				btsSala[i].Set(true,false);
			}
		}
		if(Nortavex.GameManager.instance.playerData.bdData.cozinha == 1)
		{
			for (int i = 0; i < btsCozinha.Length; i++)
			{
				btsCozinha[i].Set(true,false);
			}
		}
		if(Nortavex.GameManager.instance.playerData.bdData.banheiro == 1)
		{
			for (int i = 0; i < btsBanheiro.Length; i++)
			{
				btsBanheiro[i].Set(true,false);
			}
		}
		if(Nortavex.GameManager.instance.playerData.bdData.externa == 1)
		{
			for (int i = 0; i < btsExterna.Length; i++)
			{
				btsExterna[i].Set(true,false);
			}
		}
		

		switch (currentSelectedType)
		{
		case 0:
			headerNameSelected1.text = "Casa na Cidade";
			break;
		case 1:
			headerNameSelected1.text = "Casa na Praia";
			break;
		case 2:
			headerNameSelected1.text = "Casa no Campo";
			break;
		}
		ChangePage (GameState.PageCasa);
	}

	/// <summary>
	/// Hides the 3D canvases and walls and moves the camera pivot to the room's reference point for
	/// the current house type. It then shows only the chosen room's objects and hands the room
	/// index and the restored house to houseController.
	/// </summary>
	public void OpenComodo(int tipoComodo)
	{
		for (int i = 0; i < canvas3d.Length; i++)
		{
			canvas3d[i].SetActive(false);
		}
		for (int i = 0; i < paredes.Length; i++)
		{
			paredes[i].SetActive(false);
		}

		switch (currentSelectedType)
		{
		case 0:
			cameraPivot.position = refPosComodo[tipoComodo].position;
			break;
		case 1:
			cameraPivot.position = refPosComodo2[tipoComodo].position;
			break;
		case 2:
			cameraPivot.position = refPosComodo3[tipoComodo].position;
			break;
		}

		// Five zoom steps are applied in a row on every room entry.
		cameraControls.ZoomIn();
		cameraControls.ZoomIn();
		cameraControls.ZoomIn();
		cameraControls.ZoomIn();
		cameraControls.ZoomIn();

		tempSelectedComodo = tipoComodo;

		switch(tipoComodo)
		{
		case 0:
			for (int i = 0; i < comodosCasal.Length; i++)
			{
				comodosCasal[i].SetActive(true);
				comodosSolteiro[i].SetActive(false);
				comodosSala[i].SetActive(false);
				comodosCozinha[i].SetActive(false);
				comodosBanheiro[i].SetActive(false);
				comodosExterna[i].SetActive(false);
			}
			break;
		case 1:
			for (int i = 0; i < comodosCasal.Length; i++)
			{
				comodosCasal[i].SetActive(false);
				comodosSolteiro[i].SetActive(true);
				comodosSala[i].SetActive(false);
				comodosCozinha[i].SetActive(false);
				comodosBanheiro[i].SetActive(false);
				comodosExterna[i].SetActive(false);
			}
			break;
		case 2:
			for (int i = 0; i < comodosCasal.Length; i++)
			{
				comodosCasal[i].SetActive(false);
				comodosSolteiro[i].SetActive(false);
				comodosSala[i].SetActive(true);
				comodosCozinha[i].SetActive(false);
				comodosBanheiro[i].SetActive(false);
				comodosExterna[i].SetActive(false);
			}
			break;
		case 3:
			for (int i = 0; i < comodosCasal.Length; i++)
			{
				comodosCasal[i].SetActive(false);
				comodosSolteiro[i].SetActive(false);
				comodosSala[i].SetActive(false);
				comodosCozinha[i].SetActive(true);
				comodosBanheiro[i].SetActive(false);
				comodosExterna[i].SetActive(false);
			}
			break;
		case 4:
			for (int i = 0; i < comodosCasal.Length; i++)
			{
				comodosCasal[i].SetActive(false);
				comodosSolteiro[i].SetActive(false);
				comodosSala[i].SetActive(false);
				comodosCozinha[i].SetActive(false);
				comodosBanheiro[i].SetActive(true);
				comodosExterna[i].SetActive(false);
			}
			break;
		case 5:
			for (int i = 0; i < comodosCasal.Length; i++)
			{
				comodosCasal[i].SetActive(false);
				comodosSolteiro[i].SetActive(false);
				comodosSala[i].SetActive(false);
				comodosCozinha[i].SetActive(false);
				comodosBanheiro[i].SetActive(false);
				comodosExterna[i].SetActive(true);
			}
			break;
		}

		Debug.Log("Erro provavelmente esta por aqui!");

		ChangePage (GameState.PageComodo);
		// SetComodos runs before SetData so the house data is applied with the room already
		// chosen.
		houseController.SetComodos(tempSelectedComodo);
		houseController.SetData(houseData);
	}

	public void Game_OpenAjuda(bool cmd)
	{
		for (int i = 0; i < telasAjuda.Length; i++)
		{
			telasAjuda[i].SetActive(cmd);
		}
	}

	/// <summary>
	/// Saves the current house, then ChangePage(-1) fades out every page, since no page index
	/// matches -1, before the scene reloads.
	/// </summary>
	public void Game_Quit()
	{
		HouseData hd = houseController.savedData;
		Nortavex.GameManager.instance.bdRequest.DoSaveHouse(Nortavex.GameManager.instance.playerData.bdData.id,Nortavex.GameManager.instance.playerData.bdData.cartao,hd);
		ChangePage (-1);
		StartCoroutine (DoLoadScene ("_Start"));
	}
	/// <summary>
	/// Saves the house and returns to the whole-house view, which rebuilds the room buttons.
	/// </summary>
	public void Game_Back()
	{
		HouseData hd = houseController.savedData;
		Nortavex.GameManager.instance.bdRequest.DoSaveHouse(Nortavex.GameManager.instance.playerData.bdData.id,Nortavex.GameManager.instance.playerData.bdData.cartao,hd);
		OpenCasa ();
	}

	public void Casa_Quit()
	{
		DoEndInstrucoes ();
	}

	public void EndComodo()
	{
		groupCasas.SetActive(false);
		ChangePage (GameState.PagePremio);
	}


	/// <summary>
	/// Opens the chest and requests the draw for a day formatted as dd/MM/yyyy. It uses the
	/// server's currentTimeStamp when non-blank and the device clock otherwise, so a server date in
	/// yyyy-MM-dd form is sent as day/month/year.
	/// </summary>
	public void DoSorteio()
	{
		bau.sprite = bauAberto;

		string day = "01/01/2001";

		if (Nortavex.GameManager.instance.playerData.bdData.currentTimeStamp.Trim() != string.Empty)
		{
			System.DateTime timeCurrent = System.DateTime.ParseExact(Nortavex.GameManager.instance.playerData.bdData.currentTimeStamp,"yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

			day = timeCurrent.Day.ToString("00")+"/"+timeCurrent.Month.ToString("00")+"/"+timeCurrent.Year.ToString("0000");

			Debug.Log(day);
		}
		else
		{
			System.DateTime time = System.DateTime.Now;
			day = time.Day.ToString("00")+"/"+time.Month.ToString("00")+"/"+time.Year.ToString("0000");
		}
		Nortavex.GameManager.instance.bdRequest.DoRequestSorteioValeBrinde(day);
		Nortavex.GameManager.instance.bdRequest.Evt_OnRequestSorteio += ReturnRequestSorteio;
	}

	/// <summary>
	/// winScreens and loseScreens are walked with one index, so loseScreens needs at least as many
	/// entries as winScreens.
	/// </summary>
	public void ReturnRequestSorteio(bool ganhou)
	{
		Nortavex.GameManager.instance.bdRequest.Evt_OnRequestSorteio -= ReturnRequestSorteio;

		Debug.Log("Retorno do sorteio");

		tempGanhou = ganhou;

		if(tempGanhou == true)
		{
			for (int i = 0; i < winScreens.Length; i++)
			{
				winScreens[i].SetActive(true);
				loseScreens[i].SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < winScreens.Length; i++)
			{
				winScreens[i].SetActive(false);
				loseScreens[i].SetActive(true);
			}
		}

		ChangePage (GameState.PageResultado);
	}

	/// <summary>
	/// nSorte always grows by one, and by two when the result was shared. The finished room's flag
	/// is set, and fundo records the current type plus one so the next session continues the same
	/// house.
	/// </summary>
	public void EndGame()
	{
		if(tempCompartilhou)
		{
			Nortavex.GameManager.instance.playerData.bdData.face++;
			Nortavex.GameManager.instance.playerData.bdData.nSorte++;
		}

		if(tempGanhou)
		{
			Nortavex.GameManager.instance.playerData.bdData.vBrinde++;
		}

		Nortavex.GameManager.instance.playerData.bdData.nSorte++;

		switch (tempSelectedComodo)
		{
		case 0:
			Nortavex.GameManager.instance.playerData.bdData.casal = 1;
			break;
		case 1:
			Nortavex.GameManager.instance.playerData.bdData.solteiro = 1;
			break;
		case 2:
			Nortavex.GameManager.instance.playerData.bdData.sala = 1;
			break;
		case 3:
			Nortavex.GameManager.instance.playerData.bdData.cozinha = 1;
			break;
		case 4:
			Nortavex.GameManager.instance.playerData.bdData.banheiro = 1;
			break;
		case 5:
			Nortavex.GameManager.instance.playerData.bdData.externa = 1;
			break;
		}

		HouseData hd = houseController.savedData;
		Nortavex.GameManager.instance.playerData.bdData.fundo = currentSelectedType + 1;

		// When all six rooms are complete, progress resets: fundo 0 and all flags 0, and the saved
		// house is replaced by a new HouseData with six empty rooms.
		if(Nortavex.GameManager.instance.playerData.bdData.casal == 1 &&
		   Nortavex.GameManager.instance.playerData.bdData.solteiro == 1 && 
		   Nortavex.GameManager.instance.playerData.bdData.sala == 1 && 
		   Nortavex.GameManager.instance.playerData.bdData.cozinha == 1 && 
		   Nortavex.GameManager.instance.playerData.bdData.banheiro == 1 && 
		   Nortavex.GameManager.instance.playerData.bdData.externa == 1)
		{
			Nortavex.GameManager.instance.playerData.bdData.fundo = 0;
			Nortavex.GameManager.instance.playerData.bdData.casal = 0; 
			Nortavex.GameManager.instance.playerData.bdData.solteiro = 0; 
			Nortavex.GameManager.instance.playerData.bdData.sala = 0; 
			Nortavex.GameManager.instance.playerData.bdData.cozinha = 0; 
			Nortavex.GameManager.instance.playerData.bdData.banheiro = 0; 
			Nortavex.GameManager.instance.playerData.bdData.externa = 0;

			//Reseta casa
			hd = new HouseData();
			hd.comodos = new ComodoData[] { new ComodoData() , new ComodoData() , new ComodoData() , new ComodoData() , new ComodoData() , new ComodoData() };
		}


		// The house and the progress are sent separately, then all pages fade out and the scene
		// reloads.
		Nortavex.GameManager.instance.bdRequest.DoSaveHouse(Nortavex.GameManager.instance.playerData.bdData.id,Nortavex.GameManager.instance.playerData.bdData.cartao,hd);
		Nortavex.GameManager.instance.bdRequest.DoSendData(Nortavex.GameManager.instance.playerData.bdData);
		ChangePage (-1);
		StartCoroutine (DoLoadScene ("_Start"));
	}

	public void Compartilhar()
	{
		// The flag is set before EndGame, because EndGame reads it to add the sharing bonus.
		Nortavex.GameManager.instance.bdRequest.DoFacebook(tempGanhou);

		tempCompartilhou = true;

		EndGame ();
	}

	/// <summary>
	/// Waits FADE_TIME so the page fade started by ChangePage can finish before the scene is
	/// replaced.
	/// </summary>
	IEnumerator DoLoadScene(string nextScene)
	{
		yield return new WaitForSeconds (FADE_TIME);
		SceneManager.LoadScene (nextScene);
	}

	public void ChangePage(GameState nextState)
	{
		ChangePage ((int)nextState);
	}
	/// <summary>
	/// The index is also stored as the current GameState. The matching page fades to alpha 1 and
	/// accepts input; all others fade to 0 and stop receiving clicks and raycasts.
	/// </summary>
	public void ChangePage(int index)
	{
		Nortavex.GameManager.instance.currentState = (GameState)index;

		for (int i = 0; i < gamePages.Length; i++)
		{
			if(i == index)
			{
				if(gamePages[i] != null)
				{
					LeanTween.alphaCanvas(gamePages[i],1.0f,FADE_TIME);
				}
				else
				{
					gamePages[i].alpha = 1;
				}

				gamePages[i].interactable = true;
				gamePages[i].blocksRaycasts = true;
			}
			else
			{
				if(gamePages[i] != null)
				{
					LeanTween.alphaCanvas(gamePages[i],0f,FADE_TIME);
				}
				else
				{
					gamePages[i].alpha = 0;
				}
				gamePages[i].interactable = false;
				gamePages[i].blocksRaycasts = false;
			}
		}
	}
}
