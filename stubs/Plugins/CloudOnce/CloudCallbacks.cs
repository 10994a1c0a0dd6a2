// Stand-in for CloudOnce's callback object: runs the plug-in's answers in the frame loop.
using UnityEngine;

namespace Trollpants.CloudOnce.Internal
{
	public class CloudCallbacks : MonoBehaviour
	{
	}
}
