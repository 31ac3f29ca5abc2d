using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the object named "TrafficText": shows the red-light-passed message for a moment.
/// </summary>
public class RedTrafficText : MonoBehaviour
{
	#region fields
	public Text text;
	public string message = "You passed a red light!";
	public float showTime = 2f;
	#endregion

	public void ShowRedPassed()
	{
		text.text = message;
		CancelInvoke();
		Invoke("Hide", showTime);
	}

	void Hide()
	{
		text.text = string.Empty;
	}
}
