/*
 * Coordinates three house layouts that share one set of room data. SetData hands each room index
 * the same ComodoData object in casas A, B and C, so a choice made in one layout shows in all
 * three. SetComodos shows the purchase-button group for the chosen room and hides the other five,
 * and Update enables btFinalizar while that room is complete in any layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseController : MonoBehaviour {

	public Scene_Start		game;

	//Array instanciador
	public Comodo[]			comodosCasaA;
	public Comodo[]			comodosCasaB;
	public Comodo[]			comodosCasaC;

	//Array agrupado de botoes de compra
	public GameObject[] 	groupBtComodo1;
	public GameObject[] 	groupBtComodo2;
	public GameObject[] 	groupBtComodo3;
	public GameObject[] 	groupBtComodo4;
	public GameObject[] 	groupBtComodo5;
	public GameObject[] 	groupBtComodo6;

	public Button			btFinalizar;

	public HouseData		savedData = new HouseData();

	/// <summary>
	/// Stays -1 until SetComodos runs, and Update does nothing while it holds that value.
	/// </summary>
	private int				tempSelectedComodo = -1;

	public void SetData(HouseData _data){

		savedData = _data;
		// Casas B and C and savedData.comodos are indexed by casa A's length, so each must be at
		// least that long.
		for(int i = 0; i < comodosCasaA.Length; i++){
			comodosCasaA[i].thisData = savedData.comodos[i];
			comodosCasaB[i].thisData = savedData.comodos[i];
			comodosCasaC[i].thisData = savedData.comodos[i];
		}

	}
	 	
	void Update () {
		if(tempSelectedComodo == -1){ return;	}//Em caso de q não foi setado a casaA ainda / ou qq outra coisa

		if(
			comodosCasaA[tempSelectedComodo].isComplete ||

			comodosCasaB[tempSelectedComodo].isComplete ||

			comodosCasaC[tempSelectedComodo].isComplete			
		){
			btFinalizar.interactable = true;
		}else{
			btFinalizar.interactable = false;
		}
	}

	public void SetComodos(int selectedComodo){

		tempSelectedComodo = selectedComodo;

		// Loops run over groupBtComodo1's length, so the other five arrays must be at least as
		// long; a value outside 0 to 5 is still stored but switches no group.
		switch(selectedComodo){
			case 0:	
				for(int i = 0; i < groupBtComodo1.Length; i++){
					groupBtComodo1[i].SetActive(true);
					groupBtComodo2[i].SetActive(false);
					groupBtComodo3[i].SetActive(false);
					groupBtComodo4[i].SetActive(false);
					groupBtComodo5[i].SetActive(false);
					groupBtComodo6[i].SetActive(false);
				}
			break;
			case 1:	
				for(int i = 0; i < groupBtComodo1.Length; i++){
					groupBtComodo1[i].SetActive(false);
					groupBtComodo2[i].SetActive(true);
					groupBtComodo3[i].SetActive(false);
					groupBtComodo4[i].SetActive(false);
					groupBtComodo5[i].SetActive(false);
					groupBtComodo6[i].SetActive(false);
				}
			break;
			case 2:	
				for(int i = 0; i < groupBtComodo1.Length; i++){
					groupBtComodo1[i].SetActive(false);
					groupBtComodo2[i].SetActive(false);
					groupBtComodo3[i].SetActive(true);
					groupBtComodo4[i].SetActive(false);
					groupBtComodo5[i].SetActive(false);
					groupBtComodo6[i].SetActive(false);
				}
			break;
			case 3:	
				for(int i = 0; i < groupBtComodo1.Length; i++){
					groupBtComodo1[i].SetActive(false);
					groupBtComodo2[i].SetActive(false);
					groupBtComodo3[i].SetActive(false);
					groupBtComodo4[i].SetActive(true);
					groupBtComodo5[i].SetActive(false);
					groupBtComodo6[i].SetActive(false);
				}
			break;	
			case 4:	
				for(int i = 0; i < groupBtComodo1.Length; i++){
					groupBtComodo1[i].SetActive(false);
					groupBtComodo2[i].SetActive(false);
					groupBtComodo3[i].SetActive(false);
					groupBtComodo4[i].SetActive(false);
					groupBtComodo5[i].SetActive(true);
					groupBtComodo6[i].SetActive(false);
				}
			break;	
			case 5:	
				for(int i = 0; i < groupBtComodo1.Length; i++){
					groupBtComodo1[i].SetActive(false);
					groupBtComodo2[i].SetActive(false);
					groupBtComodo3[i].SetActive(false);
					groupBtComodo4[i].SetActive(false);
					groupBtComodo5[i].SetActive(false);
					groupBtComodo6[i].SetActive(true);
				}
			break;	
		}	
	}

}
