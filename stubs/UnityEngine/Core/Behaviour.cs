// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled, and receives the engine's messages.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken;
		internal bool started;
		internal bool live;
		internal ScriptMessages.Bound messages;

		/// <summary>Enabled behaviours on active objects get Update and the other frame messages; changing it sends OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				EngineLoop.Refresh(this);
			}
		}

		public bool isActiveAndEnabled => live;
	}
}
