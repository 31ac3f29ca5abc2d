using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission timer: once started it counts time down and fires onComplete at zero. While the clock
/// runs backward in a rewind, it gives the rewound time back.
/// </summary>
public class TimerUI : MonoBehaviour
{
	#region fields
	public Text timerText;

	/// <summary>
	/// Seconds left.
	/// </summary>
	[HideInInspector]
	public float time;
	[HideInInspector]
	public float recordTime;

	public Action onComplete;
	bool running;
	#endregion

	#region unity calls
	void Update()
	{
		float clockScale = GameManager.instance.clock.localTimeScale;
		if (running)
		{
			time = Mathf.Max(time - Time.deltaTime, 0f);
			if (time == 0f)
			{
				running = false;
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}
		else if (clockScale < 0f)
		{
			time -= Time.deltaTime * clockScale;
		}

		if (timerText != null)
		{
			timerText.text = FormatedTimeString(time);
		}
	}
	#endregion

	#region methods
	public void StartTimer()
	{
		running = true;
	}

	public void StopTimer()
	{
		running = false;
	}

	/// <summary>
	/// Whole seconds as "mm:ss": 75.4 gives "01:15".
	/// </summary>
	public static string FormatedTimeString(float seconds)
	{
		int total = (int)seconds;
		return (total / 60).ToString("00") + ":" + (total % 60).ToString("00");
	}
	#endregion
}
