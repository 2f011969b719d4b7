/*
 * Makes a UI item that can be dragged out of its layout and dropped onto a 3D area. StartDrag
 * pulls the item out of its layout and places it higher in the hierarchy, and OnDrag makes it
 * follow the pointer. OnEndDrag casts a ray from the main camera, places the object when an
 * AreaToArrastar with a matching set is hit, and always returns the item to its original slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBtObjeto : MonoBehaviour, IDragHandler, IEndDragHandler {
	
	public LayoutElement thisElement;

	public int thisObjetSet;
	public int thisObjectIndex;
	public int thisObjectPoints;

	public RectTransform thisRect;
	public Image thisVisualBlocker;
	public Button thisButton;

	Transform oldParent;
	int oldIndex;

	/// <summary>
	/// Camera control is switched off and the parent and sibling index are stored first, so
	/// OnEndDrag can put the item back in the same slot.
	/// </summary>
	public void StartDrag()
	{
		CameraControls camControl = FindObjectOfType<CameraControls>();
		camControl.TurnBothOff();

		thisElement.ignoreLayout = true;
		oldParent = transform.parent;
		oldIndex = transform.GetSiblingIndex();

		// Moved four levels up and made last sibling so it draws above the list; ignoreLayout
		// stops the layout group from pulling it back while dragging.
		transform.SetParent(thisRect.parent.parent.parent.parent);
		transform.SetAsLastSibling();
	}

	public void OnDrag(PointerEventData eventData) {
		
		if(eventData == null)
			return;

		Vector3 globalPosition;
		// Projects the pointer onto the plane of the current parent, which after StartDrag is the
		// higher ancestor.
		if(RectTransformUtility.ScreenPointToWorldPointInRectangle(thisRect.parent.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out globalPosition))
		{
			thisRect.position = globalPosition;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(eventData == null)
			return;

		// The blocker stops taking raycasts while the drop is handled and is switched back on once
		// the item is back in its slot.
		thisVisualBlocker.raycastTarget = false;
		
		Ray ray = Camera.main.ScreenPointToRay(eventData.position);
		
		Debug.DrawRay(Camera.main.transform.position,ray.direction,Color.red,5);
		
		RaycastHit hit;
		// Only hits within 500 units count, and the object is placed only when thisObjetSet equals
		// the area's setTo.
		if(Physics.Raycast(ray,out hit,500))
		{
			if(hit.transform.GetComponent<AreaToArrastar>() != null)
			{
				if(thisObjetSet == hit.transform.GetComponent<AreaToArrastar>().setTo)
				{
					hit.transform.GetComponent<AreaToArrastar>().DoSetObject(thisObjectIndex,thisObjectPoints);
				}
			}
		}


		transform.SetParent(oldParent);
		transform.SetSiblingIndex(oldIndex);

		thisVisualBlocker.raycastTarget = true;
		thisElement.ignoreLayout = false;
	}

	public void SetInteraction(bool cmd)
	{
		thisButton.interactable = cmd;
	}
}
