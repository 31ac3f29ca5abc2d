using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game-over menu; GameManager writes why the mission failed.
/// </summary>
public class MissionFailedMenu : MonoBehaviour
{
	#region fields
	public Text missionFailText;
	#endregion
}
