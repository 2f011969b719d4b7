/*
 * Serializable object indices for a room's five slots; 0 means no object chosen yet.
 */
using UnityEngine;

[System.Serializable]
public class ComodoData {

	public int set1;
	public int set2;
	public int set3;
	public int set4;
	public int set5;

}
