/*
 * Stores a chosen object index in one slot of a room's data and adds that object's points to the
 * player's shared pontos total.
 */
using UnityEngine;

public class AreaToArrastar : MonoBehaviour {

	public Comodo myComodo;
	//Saber para qual slot = objeto adicionar
	public int	setTo;

	public void DoSetObject(int thisObjectIndex, int thisObjectPoints){
		// setTo 0 to 4 picks set1 to set5; any other value writes nothing and adds no points.
		switch(setTo){
			case 0:	
				myComodo.thisData.set1 = thisObjectIndex;
				Nortavex.GameManager.instance.playerData.bdData.pontos += thisObjectPoints;
			break;
			case 1:	
				myComodo.thisData.set2 = thisObjectIndex;
				Nortavex.GameManager.instance.playerData.bdData.pontos += thisObjectPoints;
			break;
			case 2:	
				myComodo.thisData.set3 = thisObjectIndex;
				Nortavex.GameManager.instance.playerData.bdData.pontos += thisObjectPoints;
			break;
			case 3:	
				myComodo.thisData.set4 = thisObjectIndex;
				Nortavex.GameManager.instance.playerData.bdData.pontos += thisObjectPoints;
			break;
			case 4:	
				myComodo.thisData.set5 = thisObjectIndex;
				Nortavex.GameManager.instance.playerData.bdData.pontos += thisObjectPoints;
			break;
		}
	}
}
