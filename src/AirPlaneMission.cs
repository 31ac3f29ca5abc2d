using UnityEngine;

/// <summary>
/// A mission flown with the airplane instead of the truck and its car.
/// </summary>
public class AirPlaneMission : Mission
{
	#region fields
	public Airplane airplane;
	#endregion

	/// <summary>
	/// Spawns the airplane at the spawn point; it becomes both the current airplane and the current car.
	/// </summary>
	public override void SpawnPlayer()
	{
		Airplane plane = Instantiate(airplane, spawnPoint.transform.position, spawnPoint.transform.rotation) as Airplane;
		GameManager.instance.currentAirplane = plane;
		GameManager.instance.currentCar = plane.GetComponent<CarPlayer>();

		foreach (var item in missionSettings)
		{
			item.parkspot.gameObject.SetActive(false);
		}
		missionSettings[0].parkspot.gameObject.SetActive(true);

		GameManager.instance.currentCar.SetCamera();
		GameHud.instance.SwitchControlls(GameHud.ControllsType.Airplane);
	}
}
