/*
 * Shows a sprite countdown on an Image. CountDown steps through timeSprites once per delay
 * seconds, playing a tick at each step. It then shows the last sprite, fades it and scales it up,
 * deactivates the object and fires onComplete. StartTimer starts it only when not already
 * counting. StopTimer, also run from OnDisable, halts the coroutine, kills the tweens and restores
 * the original scale and count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel;

#pragma warning disable 0108
[DisallowMultipleComponent]
public class ParkTimer : MonoBehaviour
{

	#region Inspector varibles

	public float delay = 1;
	public System.Action onComplete;
	public Sprite[] timeSprites;
	public Sprite wrongParking;
	public AudioClip tickSound;
	public AudioClip completeSound;
	#endregion

	#region Properties

	public bool isCounting
	{
		get; private set;
	}
	#endregion

	#region non-unity varibles
	Image image;
	Vector3 oldScale;
	int time;

	Tween[] tweens = new Tween[2];
	Coroutine countDown;

	#endregion

	#region unity calls/methods





	void Awake()
	{
		// The scale is captured once so StopTimer can undo the grow tween.
		oldScale = transform.localScale;
		image = GetComponent<Image>();

	}

	public void StartTimer()
	{
		if (!isCounting)
		{
			countDown = StartCoroutine(CountDown());
			// White restores full alpha after an earlier fade took it to 0.
			image.color = Color.white;
			isCounting = true;
		}
	}

	public void WrongParking()
	{
		if (wrongParking != null)
		{
			image.sprite = wrongParking;
		}
		image.color = Color.white;
		StopTimer();
	}

	public void StopTimer()
	{
		isCounting = false;
		time = 0;
		transform.localScale = oldScale;
		if (countDown != null)
		{
			StopCoroutine(countDown);
		}
		foreach (var item in tweens)
		{
			if (item != null)
			{
				item.Kill();
			}
		}
	}

	void OnDisable()
	{
		StopTimer();
	}

	IEnumerator CountDown()
	{
		// With 4 sprites, indices 0 to 2 are each shown for delay seconds and index 3 is the final
		// frame, so a delay of 1 gives 3 seconds. An empty array makes the final index -1 and
		// throws.
		while (time < timeSprites.Length - 1)
		{
			image.sprite = timeSprites[time];
			yield return new WaitForSeconds(delay);
			AudioManager.instance.PlayOneShot(tickSound, 1f, AudioManager.AudioType.FX);
			time++;
		}
		// Resetting time makes the next StartTimer begin from the first sprite.
		time = 0;

		image.sprite = timeSprites[timeSprites.Length - 1];
		tweens[0] = image.DOFade(0, .5f);
		tweens[1] = transform.DOScale(1.5f, .5f).OnComplete(() =>
		{
			// Deactivating the object runs OnDisable, which calls StopTimer and restores the
			// scale.
			gameObject.SetActive(false);
		});
		// isCounting is cleared before onComplete runs, so a StartTimer call from the callback
		// would begin a new countdown.
		isCounting = false;
		AudioManager.instance.PlayOneShot(completeSound, 1f, AudioManager.AudioType.FX);
		if (onComplete != null)
		{
			onComplete();
		}
	}
	#endregion



}
