/*
 * Editor helper: ticking doSet in the inspector doubles every listed button's points once (15
 * becomes 30), then unticks itself.
 */
using UnityEngine;

public class AutoSetPoints : MonoBehaviour {

	public bool doSet;
	public UIBtObjeto[] bts;

	void OnValidate(){
		if(doSet){
			doSet = false;

			for(int i = 0; i < bts.Length; i++){
				bts[i].thisObjectPoints = (bts[i].thisObjectPoints * 2);
			}

		}
	}	



}
