/*
 * Parsed login reply plus the person's card list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LoginData {

	public string mensagem = string.Empty;
	public string idPessoa = string.Empty;
	public string email = string.Empty;
	public string nome = string.Empty;
	public List<CardData>	cardList	= new List<CardData>();

	/// <summary>
	/// Matches by text, so 42 looks for "42"; with no match an empty CardData is returned instead
	/// of null.
	/// </summary>
	public CardData RequestData(int idCartao){

		for(int i = 0; i < cardList.Count; i++){
			if(cardList[i].idCartao == idCartao.ToString() ){
				return cardList[i];
			}
		}

		return new CardData();

	}
}
