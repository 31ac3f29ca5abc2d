using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 3-2-1 before play; OnComplete runs at its end.
/// </summary>
public class CountDown : MonoBehaviour
{
	#region fields
	public Text countText;
	public float step = 1f;
	public Action OnComplete;
	#endregion

	#region methods
	/// <summary>
	/// Starts again from 3 if a countdown is already running.
	/// </summary>
	public void StartCountDown()
	{
		StopAllCoroutines();
		StartCoroutine(Count());
	}

	IEnumerator Count()
	{
		for (int i = 3; i > 0; i--)
		{
			countText.text = i.ToString();
			yield return new WaitForSeconds(step);
		}

		countText.text = string.Empty;
		if (OnComplete != null)
		{
			OnComplete();
		}
	}
	#endregion
}
