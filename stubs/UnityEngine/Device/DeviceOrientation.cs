// Stand-in for UnityEngine.DeviceOrientation: the physical orientation of the device.
namespace UnityEngine
{
	public enum DeviceOrientation
	{
	}
}
