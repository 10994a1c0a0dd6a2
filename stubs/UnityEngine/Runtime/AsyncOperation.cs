// Stand-in for UnityEngine.AsyncOperation: a scene load in progress; yielding it waits until it is done.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
