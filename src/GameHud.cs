using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission HUD: timer, countdown, park timer, gear arrows, spot finder, objective progress, the
/// control groups of the car and the airplane, and the rewind button.
/// </summary>
public class GameHud : MonoBehaviour
{
	public enum ControllsType
	{
		Car,
		Airplane
	}

	#region fields
	public static GameHud instance;

	public TimerUI timerUI;
	public CountDown countDown;
	public ParkTimer parkTimer;
	public SpotFinder spotFinder;
	/// <summary>
	/// One arrow a gear, by gear number.
	/// </summary>
	public GameObject[] gearShiftArrows;
	public GameObject cameraHelp;
	public Text objectiveText;
	public GameObject carControlls;
	public GameObject airplaneControlls;
	#endregion

	#region unity calls
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// A finished park timer completes the current objective.
		parkTimer.onComplete = GameManager.instance.NextObjective;
	}
	#endregion

	#region methods
	public void ResetUI()
	{
		parkTimer.gameObject.SetActive(false);
		ToggleCameraHelp(false);
		DisableGearShiftArrow();
	}

	public void SetGearShiftArrow(int gear)
	{
		for (int i = 0; i < gearShiftArrows.Length; i++)
		{
			gearShiftArrows[i].SetActive(i == gear);
		}
	}

	public void DisableGearShiftArrow()
	{
		foreach (var arrow in gearShiftArrows)
		{
			arrow.SetActive(false);
		}
	}

	public void SetSpotfinder(bool value)
	{
		spotFinder.gameObject.SetActive(value);
	}

	public void SetSpotTarget(Transform target)
	{
		spotFinder.worldObject = target;
	}

	public void ToggleCameraHelp(bool value)
	{
		cameraHelp.SetActive(value);
	}

	public void ObjectiveProgress(int done, int total)
	{
		objectiveText.text = done + "/" + total;
	}

	public void SwitchControlls(ControllsType type)
	{
		carControlls.SetActive(type == ControllsType.Car);
		airplaneControlls.SetActive(type == ControllsType.Airplane);
	}

	/// <summary>
	/// The rewind button: one coin runs the mission back a few seconds. Without a coin it does nothing.
	/// </summary>
	public void Rewind()
	{
		if (GameData.instance.totalCoins < 1)
		{
			return;
		}

		GameData.instance.totalCoins--;
		GameManager.instance.state.SetState(GameManager.GameState.GameRewind);
	}
	#endregion
}
