// Stand-in for UnityEngine.Canvas: a root canvas covers the screen, one unit a pixel, with its origin at the screen's centre.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		private void Awake()
		{
			RectTransform rectTransform = (RectTransform)transform;
			if (transform.parent != null && transform.parent.GetComponentInParent<Canvas>() != null)
			{
				return;
			}
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.zero;
			rectTransform.pivot = new Vector2(0.5f, 0.5f);
			rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
			rectTransform.localScale = Vector3.one;
			rectTransform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
		}
	}
}
