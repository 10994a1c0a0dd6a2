// Stand-in for THUtils' UnityUpdateHelper: lets plain classes run on the frame loop through its Update and FixedUpdate events.
using System;

namespace THUtils.Scripts
{
	public class UnityUpdateHelper : SingletonAutoInstance<UnityUpdateHelper>
	{
		public event Action OnUpdate;

		public event Action OnFixedUpdate;

		private void Update()
		{
			OnUpdate?.Invoke();
		}

		private void FixedUpdate()
		{
			OnFixedUpdate?.Invoke();
		}
	}
}
