using THUtils;
using UnityEngine;

namespace _WildCity.Map
{
	/// <summary>
	/// The gate at the end of the zoo level.
	/// </summary>
	public class ZooGateMesh : Singleton<ZooGateMesh>
	{
		[SerializeField]
		private Animator _animator;

		public void OpenGate()
		{
			_animator.SetTrigger("Open");
		}

		public void CloseGate()
		{
			_animator.SetTrigger("Close");
		}
	}
}
