/*
 * Passes the given URL to Unity's Application.OpenURL from a component method.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{

	public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
