// Stand-in for DOTween's enums and callback: the easing curves and rotation mode the game names, and the callback type.
namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		InOutSine,
		InBack,
		OutQuad
	}

	public enum RotateMode
	{
		/// <summary>Adds the given euler angles to the current local rotation, turning about the local axes.</summary>
		LocalAxisAdd
	}
}
