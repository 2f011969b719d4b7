/*
 * Holds the login reply, the database record and a selected card index starting at -1.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData {

	public LoginData loginInfo = new LoginData();
	public BdData bdData;
	public int selectedCard = -1;

}
