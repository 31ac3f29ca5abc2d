using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission-completed menu: the time taken, the best time, the reward and the stars.
/// </summary>
public class MissionCompletedMenu : MonoBehaviour
{
	#region fields
	public Text currentTime;
	public Text yourBestTime;
	public Text reward;
	public GameObject[] stars;
	#endregion

	/// <summary>
	/// Shows the first count stars and hides the rest.
	/// </summary>
	public void SetStars(int count)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < count);
		}
	}
}
