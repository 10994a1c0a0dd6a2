// Stand-in for UnityEngine.RectTransformUtility: screen points in a rect's local space.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// UI canvases lie in screen space (Canvas puts a root canvas over the screen, one unit a pixel), so the
		// screen point is the world point on the rect's plane and the camera adds nothing.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			Vector3 local = rect.InverseTransformPoint(world);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}
}
