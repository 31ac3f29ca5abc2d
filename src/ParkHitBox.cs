/*
 * Tracks whether a collider tagged Car or Trailer is inside this trigger. ParkSpot reads
 * isTriggerd on each of its boxes to decide whether a vehicle is fully inside.
 */
using UnityEngine;


public class ParkHitBox : MonoBehaviour
{

	#region properties
	public bool isTriggerd
	{
		get;
		set;
	}
	#endregion

	#region unity calls
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Car" || other.tag == "Trailer")
		{
			isTriggerd = true;
		}
	}

	/// <summary>
	/// Setting the flag again each physics step restores it if an exit from another tagged collider
	/// cleared it while this one is still inside.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Car" || other.tag == "Trailer")
		{
			isTriggerd = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Car" || other.tag == "Trailer")
		{
			isTriggerd = false;
		}
	}

	void OnDisable()
	{
		// Resetting on disable keeps a hidden spot from reporting a stale contact when it is shown
		// again.
		isTriggerd = false;
	}
	#endregion
}
