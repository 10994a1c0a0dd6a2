// Stand-in for UnityEngine.Events' UnityAction delegates: the zero- and one-argument callbacks of UnityEvent.
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);
}
