/*
 * Keeps one room's visible objects and purchase buttons in line with its ComodoData every frame.
 * Each of the five slots holds an object index, 0 meaning nothing chosen; Update shows only the
 * matching GameObject in that slot's array, locks the slot's buttons once a choice exists, and
 * marks the room complete when all five slots are set.
 */
using UnityEngine;

public class Comodo : MonoBehaviour {

	/// <summary>
	/// Read by HouseController to enable its finish button.
	/// </summary>
	public bool			isComplete;
	public ComodoData	thisData = new ComodoData();
	public GameObject[] set1;
	public GameObject[] set2;
	public GameObject[] set3;
	public GameObject[] set4;
	public GameObject[] set5;
	public UIBtObjeto[]	btsSet1;
	public UIBtObjeto[]	btsSet2;
	public UIBtObjeto[]	btsSet3;
	public UIBtObjeto[]	btsSet4;
	public UIBtObjeto[]	btsSet5;

	void Update () {
		if(thisData.set1 != 0 && thisData.set2 != 0 && thisData.set3 != 0 && thisData.set4 != 0 && thisData.set5 != 0){
			isComplete = true;
		}else{
			isComplete = false;
		}


		for(int i = 0; i < set1.Length; i++){
			// Only the element at the stored index is active, so with nothing chosen element 0
			// shows; set1 = 2 activates set1[2] and hides the rest. SetActive is called only when
			// the state has to change.
			if(i == thisData.set1){
				if(!set1[i].activeInHierarchy){
					set1[i].SetActive(true);
				}
			}else{
				if(set1[i].activeInHierarchy){
					set1[i].SetActive(false);
				}
			}
		}

		for(int i = 0; i < set2.Length; i++){
			if(i == thisData.set2){
				if(!set2[i].activeInHierarchy){
					set2[i].SetActive(true);
				}
			}else{
				if(set2[i].activeInHierarchy){
					set2[i].SetActive(false);
				}
			}
		}

		for(int i = 0; i < set3.Length; i++){
			if(i == thisData.set3){
				if(!set3[i].activeInHierarchy){
					set3[i].SetActive(true);
				}
			}else{
				if(set3[i].activeInHierarchy){
					set3[i].SetActive(false);
				}
			}
		}
		
		for(int i = 0; i < set4.Length; i++){
			if(i == thisData.set4){
				if(!set4[i].activeInHierarchy){
					set4[i].SetActive(true);
				}
			}else{
				if(set4[i].activeInHierarchy){
					set4[i].SetActive(false);
				}
			}
		}

		for(int i = 0; i < set5.Length; i++){
			if(i == thisData.set5){
				if(!set5[i].activeInHierarchy){
					set5[i].SetActive(true);
				}
			}else{
				if(set5[i].activeInHierarchy){
					set5[i].SetActive(false);
				}
			}
		}		
	//Bloqueia ou não os botões

		for(int i = 0; i < btsSet1.Length; i++){
			// A non-zero index locks every button of that slot, so a slot is filled once; at 0
			// they become interactable again.
			if(thisData.set1 != 0){
				btsSet1[i].SetInteraction(false);
			}else{
				btsSet1[i].SetInteraction(true);
			}
		}

		for(int i = 0; i < btsSet2.Length; i++){
			if(thisData.set2 != 0){
				btsSet2[i].SetInteraction(false);
			}else{
				btsSet2[i].SetInteraction(true);
			}
		}

		for(int i = 0; i < btsSet3.Length; i++){
			if(thisData.set3 != 0){
				btsSet3[i].SetInteraction(false);
			}else{
				btsSet3[i].SetInteraction(true);
			}
		}

		for(int i = 0; i < btsSet4.Length; i++){
			if(thisData.set4 != 0){
				btsSet4[i].SetInteraction(false);
			}else{
				btsSet4[i].SetInteraction(true);
			}
		}

		for(int i = 0; i < btsSet5.Length; i++){
			if(thisData.set5 != 0){
				btsSet5[i].SetInteraction(false);
			}else{
				btsSet5[i].SetInteraction(true);
			}
		}		
	}
}
