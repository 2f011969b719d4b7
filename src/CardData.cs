/*
 * Serializable card entry filled from the login reply: id, start and end, all strings.
 */
using UnityEngine;

[System.Serializable]
public class CardData {

	public string idCartao = string.Empty;
	public string startCartao = string.Empty;
	public string endCartao = string.Empty;

}
