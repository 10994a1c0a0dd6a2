// Stand-in for UnityEngine.UI.LayoutElement: the preferred size it asks of its layout group (-1: no preference).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		public virtual float preferredWidth { get; set; } = -1f;

		public virtual float preferredHeight { get; set; } = -1f;
	}
}
