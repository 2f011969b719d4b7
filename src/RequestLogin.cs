/*
 * Sends a login and password hash to a web service, parses the XML reply into a LoginData and
 * hands it to Evt_OnLoginRequest subscribers. The event fires after every request, with mensagem
 * "Falhou" when the reply is empty or unusable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class RequestLogin : MonoBehaviour {

	//Evt de delegar de volta ao sistema
	public delegate void OnLoginRequest(LoginData data);
	public event OnLoginRequest	Evt_OnLoginRequest;

	public string	requestPath = "https://www.game-service.example/ws_game/service.asmx/EfetuarLogin?login={0}&senha={1}";

	public void DoRequestLogin(string login, string pass){
		// The password goes through Utils.GetSHA1HashString before the request, so only the hash
		// is sent.
		StartCoroutine(Routine_RequestLogin(login, Utils.GetSHA1HashString( pass)) );
	}
	IEnumerator Routine_RequestLogin(string login, string pass){

		WWW	www = new WWW ( string.Format(requestPath, System.Uri.EscapeDataString(login ?? string.Empty), System.Uri.EscapeDataString(pass ?? string.Empty)) );
		yield return www;

		string	xmlnodestr = www.text;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		try {
			// If parsing fails the document stays empty, the loop below runs zero times and the
			// result keeps "Falhou".
			xmlDoc.LoadXml(xmlnodestr); // load
		} catch (XmlException) {
			// resposta vazia ou fora de XML: segue como "Falhou"
		}
			
		// "*" on the document selects its root element.
		XmlNodeList result = xmlDoc.SelectNodes("*");
		int		len = result.Count;
		LoginData 	tempData = new LoginData();
		tempData.mensagem = "Falhou";

		for(int i = 0; i < len; ++i){
			XmlNode n = result[i];
			tempData.mensagem = n["Mensagem"].InnerText;
			tempData.idPessoa = n["Id_Pessoa"].InnerText;

			// Email, Nome and the cards are read only on "Sucesso"; each child of Cartoes becomes
			// one CardData.
			if(tempData.mensagem == "Sucesso"){
				if(n["Email"] != null){
					tempData.email = n["Email"].InnerText;
				}
				if(n["Nome"] != null){
					tempData.nome = n["Nome"].InnerText;
				}				

				XmlNodeList cards = n["Cartoes"].ChildNodes;

				for(int x = 0; x < cards.Count; ++x){
					XmlNode	nCard = cards[x];

					CardData		cardData = new CardData();
					cardData.idCartao = nCard["id_cartao"].InnerText;
					cardData.startCartao = nCard["inicio_cartao"].InnerText;
					cardData.endCartao = nCard["final_cartao"].InnerText;

					tempData.cardList.Add(cardData);
				}
			}
		}

		if(Evt_OnLoginRequest != null){
			Evt_OnLoginRequest(tempData);
		}

	}

}
