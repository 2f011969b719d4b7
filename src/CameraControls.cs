/*
 * Drives a pivot-based camera from mouse drags: Update turns the cursor movement since the
 * previous frame into a yaw of cameraPivot or a clamped move across its plane, depending on the
 * active mode. ClickMover and ClickRotate keep at most one mode on and paint their button groups,
 * TurnBothOff clears both, and ZoomIn and ZoomOut step cameraObject along its forward axis within
 * limitesZoom.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraControls : MonoBehaviour {

	public Transform cameraObject;
	public Transform cameraPivot;
	public float	speedRotate = 5;
	public float	speedMove = 5;
	public float	speedZoom= 1;

	public ColorBlock			colorNormal;
	public ColorBlock			colorSelected;
	public Button[]				btMover;
	public Button[]				btRotacionar;

	public bool 		isMoving, isRotating;
	public Vector3		input;

	public float[]		limitesX;
	public float[]		limitesZ;
	public int[]		limitesZoom;
	/// <summary>
	/// Net zoom steps taken, starting at 0 and checked against limitesZoom[0] as lowest and
	/// limitesZoom[1] as highest.
	/// </summary>
	private int			currentZoom;
	
	private Vector3 	oldPosMouse = Vector3.zero;

	public void TurnBothOff(){
		isRotating = false;
		if(isRotating){
			for(int i = 0; i < btRotacionar.Length; i++){
				btRotacionar[i].colors = colorSelected;
			}
		}else{
			for(int i = 0; i < btRotacionar.Length; i++){
				btRotacionar[i].colors = colorNormal;
			}
		}

		isMoving = false;
		if(isMoving){
			for(int i = 0; i < btMover.Length; i++){
				btMover[i].colors = colorSelected;
			}
		}else{
			for(int i = 0; i < btMover.Length; i++){
				btMover[i].colors = colorNormal;
			}
		}				
	}
	
	public void ClickMover(){
		isRotating = false;
		if(isRotating){
			for(int i = 0; i < btRotacionar.Length; i++){
				btRotacionar[i].colors = colorSelected;
			}
		}else{
			for(int i = 0; i < btRotacionar.Length; i++){
				btRotacionar[i].colors = colorNormal;
			}
		}

		isMoving = !isMoving;
		if(isMoving){
			for(int i = 0; i < btMover.Length; i++){
				btMover[i].colors = colorSelected;
			}
		}else{
			for(int i = 0; i < btMover.Length; i++){
				btMover[i].colors = colorNormal;
			}
		}				
	}

	public void ClickRotate(){
		isMoving = false;
		if(isMoving){
			for(int i = 0; i < btMover.Length; i++){
				btMover[i].colors = colorSelected;
			}
		}else{
			for(int i = 0; i < btMover.Length; i++){
				btMover[i].colors = colorNormal;
			}
		}

		isRotating = !isRotating;
		if(isRotating){
			for(int i = 0; i < btRotacionar.Length; i++){
				btRotacionar[i].colors = colorSelected;
			}
		}else{
			for(int i = 0; i < btRotacionar.Length; i++){
				btRotacionar[i].colors = colorNormal;
			}
		}
	}

	public void ZoomIn(){
		currentZoom = currentZoom + 1;
		// Past the top limit the counter is pulled back and the camera stays put: with limitesZoom
		// {-2, 3} and currentZoom 3, ZoomIn makes 4, clamps to 3 and does not move.
		if(currentZoom > limitesZoom[1]){
			currentZoom = Mathf.Clamp(currentZoom, limitesZoom[0], limitesZoom[1]);
		}else{
			cameraObject.transform.position = cameraObject.transform.position + ( cameraObject.transform.forward * speedZoom);
		}
	}

	public void ZoomOut(){
		currentZoom = currentZoom - 1;
		if(currentZoom < limitesZoom[0]){
			currentZoom = Mathf.Clamp(currentZoom, limitesZoom[0], limitesZoom[1]);
		}else{
			cameraObject.transform.position = cameraObject.transform.position - ( cameraObject.transform.forward * speedZoom);
		}
	}		

	void Update () {
		input = Vector3.zero;
		// On the press frame the anchor resets to the cursor, so the first delta is zero and the
		// view does not jump.
		if(Input.GetButtonDown("Fire1")){
			oldPosMouse = Input.mousePosition;
		}

		if(Input.GetButton("Fire1")){
			input = Input.mousePosition - oldPosMouse;					
		}

		//Rotaciona a camera
		if(isRotating){
			cameraPivot.transform.Rotate(Vector3.up * speedRotate * Time.deltaTime *  input.x);
		}

		
		//Movimenta a camera
		if(isMoving){
			// Offsets are negated so the pivot moves opposite to the drag along its own x and z;
			// its world x and z are then clamped to limitesX and limitesZ, index 0 low and 1 high.
			cameraPivot.transform.Translate(new Vector3(-input.x, 0, -input.y) * speedMove * Time.deltaTime, Space.Self);
			cameraPivot.transform.position = new Vector3(
				Mathf.Clamp(cameraPivot.transform.position.x, limitesX[0], limitesX[1]), 
				cameraPivot.transform.position.y, 
				Mathf.Clamp(cameraPivot.transform.position.z, limitesZ[0], limitesZ[1])
			);		

		}
		// Saving the cursor every frame makes input a per-frame delta rather than a total since
		// the press.
		oldPosMouse = Input.mousePosition;
	}

}
