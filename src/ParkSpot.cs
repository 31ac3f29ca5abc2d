/*
 * Judges parking at one spot from trigger contacts. Wheel-tagged colliders set three flags on
 * enter and clear them on exit. While a Car or Truck body stays inside, both front wheels in plus
 * every ParkHitBox triggered counts as good. Both front wheels in with any box empty counts as
 * bad. Back wheels in with no front wheel counts as the wrong direction. Each outcome recolours
 * the spot and drives the HUD's ParkTimer, which counts down only for good parking; the vehicle
 * leaving resets the spot.
 */
using UnityEngine;

#pragma warning disable 0108
[DisallowMultipleComponent]
public class ParkSpot : MonoBehaviour
{
	#region fields


	public ParkHitBox[] ParkHitBox;

	public Color goodParkedColor = Color.green;
	public Color badParkedColor = Color.yellow;
	public Color notParkedColor = Color.red;
	public MeshRenderer[] meshRenderer;
	public GameObject ParkingText;

	ParkTimer timer;

	public bool carPark;
	public bool inTrailer;

	bool frontRightTriggerd, frontLeftTriggerd;
	bool backWheels;
	#endregion
	#region unity calls

	void OnTriggerEnter(Collider other)
	{
		switch (other.tag)
		{
			case "FrontRightWheel":
				frontRightTriggerd = true;
				break;
			case "FrontLeftWheel":
				frontLeftTriggerd = true;
				break;
			case "BackWheel":
				backWheels = true;
				break;
			default:
				break;
		}
	}

	protected virtual void OnTriggerStay(Collider other)
	{
		if (other.tag == "Car" || other.tag == "Truck")
		{
			// Hides the spot finder arrow while a vehicle body is inside the spot.
			GameHud.instance.SetSpotfinder(false);

			if (frontLeftTriggerd && frontRightTriggerd)
			{
				// One untriggered box is enough for bad parking; with an empty array, front wheels
				// alone count as good.
				foreach (var item in ParkHitBox)
				{
					if (!item.isTriggerd)
					{
						BadParked(other, false);
						return;
					}
				}
				GoodParked(other);
			}
			else if (backWheels && !frontLeftTriggerd && !frontRightTriggerd)
			{
				BadParked(other, true);
			}
		}
	}
	#endregion

	#region Methods
	protected virtual void Awake()
	{
		// Spots start hidden; Mission activates only the current one.
		gameObject.SetActive(false);
		NotParked();
	}


	
	protected virtual void OnEnable()
	{
		// Each time the spot is shown, it returns to the not-parked colours.
		SetParkSpotColor(notParkedColor);
		SetParkSpotSilouette(notParkedColor, 1);
	}

	protected virtual void OnTriggerExit(Collider other)
	{
		switch (other.tag)
		{
			case "FrontRightWheel":
				frontRightTriggerd = false;
				break;
			case "FrontLeftWheel":
				frontLeftTriggerd = false;
				break;
			case "BackWheel":
				backWheels = false;
				break;
			case "Car":
			case "Truck":
				GameHud.instance.SetSpotfinder(true);
				GameHud.instance.ToggleCameraHelp(false);
				NotParked();
				break;
			default:
				break;
		}
	}


	protected virtual void OnDrawGizmos()
	{
	}

	protected virtual void SetParkSpotColor(Color color)
	{
		if (meshRenderer != null)
		{
			foreach (var item in meshRenderer)
			{
				// sharedMaterial is changed, so every renderer using the same material takes the
				// new colour, not just this spot.
				item.sharedMaterial.SetColor("_Color", color);
				item.sharedMaterial.SetColor("_Color2", color);
				item.sharedMaterial.SetColor("_Color3", color);
			}
		}
	}

	protected virtual void SetParkSpotSilouette(Color silouette , float aplha)
	{
		if (meshRenderer != null)
		{
			foreach (var item in meshRenderer)
			{
				// Multiplying by alpha scales all four channels, RGB included; alpha 1 leaves the
				// colour unchanged.
				item.sharedMaterial.SetColor("_Color3", silouette * aplha);
			}
		}

	}

	protected virtual void GoodParked(Collider other)
	{
		GetParkTimer();
		SetParkSpotColor(goodParkedColor);
		ParkingText.SetActive(false);

		if (timer != null)
		{
			timer.gameObject.SetActive(true);
			// StartTimer does nothing while counting, so calling it on every stay step does not
			// restart the countdown.
			timer.StartTimer();
		}
	}

	protected virtual void BadParked(Collider other, bool wrongDirection)
	{
		GetParkTimer();
	

		if (timer != null)
		{
			if (wrongDirection)
			{
				timer.gameObject.SetActive(true);
				timer.WrongParking();
			}
			else
			{
				// Hiding the timer object runs ParkTimer's OnDisable, which stops any countdown in
				// progress.
				timer.gameObject.SetActive(false);
			}
		}
		GameHud.instance.DisableGearShiftArrow();
		GameHud.instance.ToggleCameraHelp(true);

		SetParkSpotColor(badParkedColor);
		ParkingText.SetActive(false);
	}

	protected virtual void NotParked()
	{

		GetParkTimer();
		SetParkSpotColor(notParkedColor);
		// The null checks matter because Awake calls NotParked before the text or the HUD may
		// exist.
		if (ParkingText != null)
		{
			ParkingText.SetActive(true);
		}
		if (GameHud.instance != null)
		{
			GameHud.instance.ToggleCameraHelp(false);
		}

		if (timer != null)
		{
			timer.gameObject.SetActive(false);
		}
	}

	protected virtual void Start()
	{
		GetParkTimer();
		transfScale();
	}

	[ExecuteInEditMode]
	void transfScale()
	{
	}

	protected virtual void GetParkTimer()
	{
		// The timer is looked up again on every call, since the HUD may appear after this spot's
		// Awake.
		if (GameHud.instance)
		{
			timer = GameHud.instance.parkTimer;
		}
	}
	#endregion
}
