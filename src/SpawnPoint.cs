/*
 * Marks where Mission places the car. In the scene view it draws a red arrow along the forward
 * direction and a red box sized 2 by 1 by 4 in local space, both placed one unit behind the
 * transform's position.
 */
using UnityEngine;

#pragma warning disable 0108
public class SpawnPoint : MonoBehaviour
{
	#region Mono calls
	protected virtual void OnDrawGizmos()
	{
		DebugExtension.DrawArrow(transform.position - transform.forward, transform.rotation * Vector3.forward, Color.red);
		Matrix4x4 matrix = Matrix4x4.TRS(transform.position - transform.forward, transform.rotation, Vector3.one);
		DebugExtension.DebugLocalCube(matrix, new Vector3(2, 1, 4), Color.red);
	}
	#endregion

}
