// Stand-in for UnityEngine.AudioClip: a sound asset; a blank placeholder clip lasts one second.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip gives one second here; in Unity, length is the clip's real duration in
		/// seconds.
		/// </summary>
		public float length { get; } = 1f;
	}
}
