/*
 * A marker whose transform sets where Mission instantiates the truck; its gizmo method draws
 * nothing.
 */
using UnityEngine;

#pragma warning disable 0108
public class TruckSpawnPoint : MonoBehaviour
{
	#region Mono calls
	protected virtual void OnDrawGizmos()
	{
	}
	#endregion

}
