// Stand-in for CloudOnce's Cloud: initialising loads the saved data, the store's game service never signs in,
// and the results are reported on a later frame, as the real plug-in answers asynchronously.
using System;
using System.Collections;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Trollpants.CloudOnce
{
	public static class Cloud
	{
		public static event Action OnInitializeComplete;
		public static event Action<bool> OnCloudLoadComplete;
		public static event Action<bool> OnSignedInChanged;
		public static event Action OnSignInFailed;

		public static void Initialize(bool cloudSaveEnabled, bool autoSignIn)
		{
			DataManager.LoadFromDisk();
			GameObject host = new GameObject("CloudOnce");
			Object.DontDestroyOnLoad(host);
			host.AddComponent<CloudCallbacks>().StartCoroutine(ReportInitialized(host, cloudSaveEnabled, autoSignIn));
		}

		static IEnumerator ReportInitialized(GameObject host, bool cloudSaveEnabled, bool autoSignIn)
		{
			yield return null;
			if (autoSignIn)
			{
				OnSignInFailed?.Invoke();
			}
			OnInitializeComplete?.Invoke();
			if (cloudSaveEnabled)
			{
				OnCloudLoadComplete?.Invoke(true);
			}
			Object.Destroy(host);
		}

		public static class Storage
		{
			public static void Save()
			{
				DataManager.SaveToDisk();
			}
		}
	}
}
