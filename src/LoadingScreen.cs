using System;
using UnityEngine.SceneManagement;
using WelbeVel;

/// <summary>
/// Changes scenes and tells its listeners first. It is kept across scene loads with the other
/// managers.
/// </summary>
public class LoadingScreen : Singleton<LoadingScreen>
{
	#region fields
	public Action<string> onSceneChanged;

	/// <summary>
	/// Whether ads may show while loading; the ad service is not part of this code.
	/// </summary>
	public bool EnableAd { get; set; }
	#endregion

	public void Load(string sceneName)
	{
		if (onSceneChanged != null)
		{
			onSceneChanged(sceneName);
		}

		SceneManager.LoadScene(sceneName);
	}
}
