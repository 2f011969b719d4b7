/*
 * Shows a room button's state and forwards its click: Set chooses between complete,
 * locked-for-tomorrow and playable, and OnClick opens room tipoComodo through
 * Scene_Start.OpenComodo.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBtSelectComodo : MonoBehaviour {
	
	public Scene_Start gameSystem;
	public int tipoComodo;

	public Image imgButton;
	public Sprite[] opcoes;
	public Button thisButton;

	public void Set(bool isComplete,bool isTomorrow)
	{
		// Both flags disable the button; when both are true the tomorrow sprite wins because it is
		// assigned last.
		if(isComplete || isTomorrow)
		{
			imgButton.enabled = true;
			thisButton.interactable = false;
			if(isComplete)
			{
				imgButton.sprite = opcoes[0];
			}
			if(isTomorrow)
			{
				imgButton.sprite = opcoes[1];
			}
		}
		else
		{
			imgButton.enabled = false;
			thisButton.interactable = true;
		}
	}

	public void OnClick()
	{
		gameSystem.OpenComodo(tipoComodo);
	}
}
