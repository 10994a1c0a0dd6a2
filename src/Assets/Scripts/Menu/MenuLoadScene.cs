/*
 * Switches to the Loading scene at once, then starts loading the requested scene asynchronously
 * from a zero-delay CloudManager callback.
 */
using THUtils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuLoadScene : MonoBehaviour
{
	public void LoadScene(string scene)
	{
		SceneManager.LoadScene("Loading");
		Singleton<CloudManager>.Instance.DelayExecSpecial(0f, delegate
		{
			SceneManager.LoadSceneAsync(scene);
		}, false);
	}
}
