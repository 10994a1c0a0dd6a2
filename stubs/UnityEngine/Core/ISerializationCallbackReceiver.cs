// Stand-in for UnityEngine.ISerializationCallbackReceiver: hooks around serialization (JsonUtility, asset loading, Instantiate).
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}
