using UnityEngine;

[System.Serializable]
public class PlayerData {

	public LoginData loginInfo;
	public BdData bdData;
	public int selectedCard = -1;

}
