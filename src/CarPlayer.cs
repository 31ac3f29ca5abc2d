using System;
using UnityEngine;

/// <summary>
/// A vehicle of the player: the truck, the car it carries, or the airplane. A collision hurts it
/// through GameManager unless damage is disabled.
/// </summary>
public class CarPlayer : CameraSettings
{
	#region fields
	public AudioClip gameOverHitSound;

	[HideInInspector]
	public AxisCarController axisCarController;
	[HideInInspector]
	public Rigidbody carRigidbody;
	[HideInInspector]
	public SoundController soundController;
	[HideInInspector]
	public bool disableDamage;
	[HideInInspector]
	public bool doVibrate;

	public Action<float> GotDamage;
	#endregion

	#region unity calls
	void Awake()
	{
		axisCarController = GetComponent<AxisCarController>();
		carRigidbody = GetComponent<Rigidbody>();
		soundController = GetComponent<SoundController>();
	}

	/// <summary>
	/// The damage is the speed of the impact.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (disableDamage)
		{
			return;
		}

		GameManager.instance.SetDamage(collision.relativeVelocity.magnitude, this);
		if (doVibrate)
		{
			Handheld.Vibrate();
		}
	}
	#endregion

	#region methods
	/// <summary>
	/// Picks the camera setting of that type and hands it to the main camera.
	/// </summary>
	public void SwitchCamera(CamPos camPos)
	{
		currentCamera = Array.FindIndex(cameraSettings, c => c.camType == camPos);
		SetCamera();
	}

	/// <summary>
	/// Stops the vehicle.
	/// </summary>
	public void ResetCar()
	{
		carRigidbody.velocity = Vector3.zero;
	}
	#endregion
}
