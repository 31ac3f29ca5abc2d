/*
 * An empty component: Start and Update have no body, so attaching it has no runtime effect.
 */
using UnityEngine;

public class Tourist : MonoBehaviour
{
	#region mono calls

	void Start()
	{

	}

	void Update()
	{

	}

	#endregion
}
