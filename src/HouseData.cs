/*
 * Serializable list of room data, one ComodoData per room index used by HouseController.
 */
using UnityEngine;

[System.Serializable]
public class HouseData {

	public ComodoData[] comodos;

}
