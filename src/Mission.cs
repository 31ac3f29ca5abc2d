/*
 * Runs one parking mission as an ordered list of park spots. SpawnPlayer creates the truck from
 * the selected car prefab and a car from that truck's ShopItem, shows only the first spot, and
 * hands control to the vehicle that spot expects. Each completed spot goes through
 * ActivateNextParkSpot, which records its time, advances currentParkSpotIndex, updates the HUD and
 * returns true after the last spot. parkSpotsInfo is sized to missionSettings in Awake and indexed
 * in parallel with it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.Menus;


#pragma warning disable 0108
[DisallowMultipleComponent]
public class Mission : MonoBehaviour
{
	#region fields
	/// <summary>
	/// Per-spot result: whether the spot was completed, and the time spent on it.
	/// </summary>
	public class ParkSpotInfo
	{
		public bool activated;
		public float time;
	}

	public float missionTime;
	public float recordTime;
	public int reward = 500;
	public SpawnPoint spawnPoint;
	public TruckSpawnPoint truckSpawnPoint;
	public int startGearSiftArrow = 3;

	bool carInTruck;
	public MissionSettings[] missionSettings;
	FixedJoint carJoint;

	[HideInInspector]
	public CarPlayer currentTruck;
	[HideInInspector]
	public CarPlayer currentCar;

	[System.NonSerialized]
	public ParkSpotInfo[] parkSpotsInfo;

	[System.NonSerialized]
	public int currentParkSpotIndex;
	#endregion

	#region properties
	public ParkSpot currentParkSpot
	{
		get
		{
			return missionSettings[currentParkSpotIndex].parkspot;
		}
	}
	#endregion

	protected virtual void Awake()
	{
		// The mission deactivates itself, so its Start runs only once something else activates it.
		gameObject.SetActive(false);
		// Array.Resize creates the array when it is null, so it always ends up with one entry per
		// mission setting.
		System.Array.Resize<ParkSpotInfo>(ref parkSpotsInfo, missionSettings.Length);
		for (int i = 0; i < missionSettings.Length; i++)
		{
			parkSpotsInfo[i] = new ParkSpotInfo();
		}
	}

	protected virtual void Start()
	{
		GameHud.instance.ObjectiveProgress(currentParkSpotIndex, missionSettings.Length);
		GameHud.instance.SetSpotTarget(missionSettings[currentParkSpotIndex].parkspot.transform);
	}

	public virtual void SpawnPlayer()
	{
		if (GameManager.instance.currentCar != null)
		{
			Destroy(GameManager.instance.currentCar.gameObject);
		}

		currentTruck = Instantiate(GameData.instance.cars[GameData.instance.currentCarNumber], truckSpawnPoint.transform.position, truckSpawnPoint.transform.rotation) as CarPlayer;
		GameManager.instance.currentTruck = currentTruck;

		// The car prefab comes from the ShopItem on the spawned truck; the car starts hidden until
		// a spot with carPark set becomes current.
		GameObject currentCarGobj = Instantiate(currentTruck.gameObject.GetComponent<ShopItem>().car, spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
		currentCar = currentCarGobj.GetComponent<CarPlayer>();
		currentCarGobj.gameObject.SetActive(false);

		RegisterTrailerMission();

		foreach (var item in missionSettings)
		{
			item.parkspot.gameObject.SetActive(false);
		}
		// missionSettings must not be empty, or this index throws.
		missionSettings[0].parkspot.gameObject.SetActive(true);

		CheckVehicleToPark();

		GameHud.instance.SwitchControlls(GameHud.ControllsType.Car);
	}

	public virtual void StartMission()
	{
	}

	/// <summary>
	/// Hands control and the camera to the car, shown from now on, or to the truck, depending on the
	/// current spot's carPark flag.
	/// </summary>
	protected virtual void CheckVehicleToPark()
	{
		// If the spot is not a car spot and there is no truck, the controlled vehicle stays as it
		// was.
		if (missionSettings[currentParkSpotIndex].parkspot.carPark)
		{
			currentCar.gameObject.SetActive(true);
			GameManager.instance.currentCar = currentCar;
			GameManager.instance.currentCar.SetCamera();
		}
		else if (currentTruck != null)
		{
			GameManager.instance.currentCar = currentTruck;
			GameManager.instance.currentCar.SetCamera();
		}
		ToggleTrailerDoor();
	}

	public virtual bool ActivateNextParkSpot()
	{
		parkSpotsInfo[currentParkSpotIndex].activated = true;
		// Time spent is missionTime minus the HUD timer's value: 120 and 85 give 35.
		parkSpotsInfo[currentParkSpotIndex].time = missionTime - GameHud.instance.timerUI.time;

		missionSettings[currentParkSpotIndex].parkspot.gameObject.SetActive(false);
		
		// The index is raised before the bounds check; after the last spot it equals
		// missionSettings.Length, so currentParkSpot must not be read then.
		currentParkSpotIndex++;
		GameHud.instance.ObjectiveProgress(currentParkSpotIndex, missionSettings.Length);

		// true tells the caller every spot is done; no next spot is shown.
		if (currentParkSpotIndex >= missionSettings.Length)
		{
			return true;
		}
		CheckVehicleToPark();

		missionSettings[currentParkSpotIndex].parkspot.gameObject.SetActive(true);
		GameHud.instance.SetSpotfinder(true);
		GameHud.instance.SetSpotTarget(missionSettings[currentParkSpotIndex].parkspot.transform);

		return false;
	}

	protected virtual void RegisterTrailerMission()
	{
		for (int i = 0; i < missionSettings.Length; i++)
		{
			if (missionSettings[i].carParking == false)
			{
			}
		}
	}

	void ToggleTrailerDoor()
	{
		Debug.LogWarning("trailercheck");
	}
}
