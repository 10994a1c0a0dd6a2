// Stand-in for UnityEngine.EventSystems.BaseInputModule: the module an EventSystem asks to process input each frame.
namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem
		{
			get { return GetComponent<EventSystem>(); }
		}

		public abstract void Process();
	}
}
