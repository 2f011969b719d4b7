// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, CanvasGroup): the fields and calls
// that the game's scripts use. Button.onClick is what the host calls for a click. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}

	public struct ColorBlock
	{
		public Color normalColor;
	}
}

namespace UnityEngine.UI
{
	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public ColorBlock colors;
	}

	public class Button : Selectable
	{
		/// <summary>
		/// Unity's onClick is a UnityEvent holding many listeners.
		/// </summary>
		public Action onClick;
	}

	public class InputField : Selectable
	{
		public string text = string.Empty;
	}

	public class Dropdown : Selectable
	{
		public readonly List<string> options = new List<string>();
		/// <summary>
		/// A plain field: unlike Unity's Dropdown.value, setting it neither clamps to the options
		/// nor raises onValueChanged.
		/// </summary>
		public int value;

		public void ClearOptions()
		{
			options.Clear();
			value = 0;
		}

		public void AddOptions(List<string> newOptions) => options.AddRange(newOptions);

		public void RefreshShownValue() => value = Mathf.Clamp(value, 0, Math.Max(options.Count - 1, 0));
	}

	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public bool raycastTarget = true;
	}

	public class LayoutElement : Behaviour
	{
		public bool ignoreLayout;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector3 position;
		public Camera pressEventCamera;
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
