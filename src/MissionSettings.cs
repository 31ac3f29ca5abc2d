using UnityEngine;

/// <summary>
/// One objective of a mission: the spot to park in, and whether the car parks there.
/// </summary>
[System.Serializable]
public class MissionSettings
{
	public ParkSpot parkspot;
	public bool carParking;
}
