// Stand-in for the Facebook SDK's own game object, made by FB.Init and kept across scenes.
using UnityEngine;

namespace Facebook.Unity
{
	public class FacebookGameObject : MonoBehaviour
	{
	}
}
