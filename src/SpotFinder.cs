using UnityEngine;

public class SpotFinder : MonoBehaviour
{
	/// <summary>
	/// Spins a UI arrow toward a world target, relative to the camera's yaw.
	/// </summary>
	public Transform worldObject;	// The object we're guiding to
	public RectTransform UI_Element;	// The UI element used as an indicator
	Transform cam;		// The player's Camera used to determine relative angle
	public RectTransform canvasRect;

	void Start()
	{
		cam = Camera.main.transform;
	}

	void Update()
	{
		if (!worldObject) { return; }

		// Bearing from the camera to the target in the ground plane, in degrees and negated for UI
		// z rotation.
		float angle = -Mathf.Atan2(worldObject.position.x - cam.position.x, worldObject.position.z - cam.position.z) * Mathf.Rad2Deg;
		// Adding the camera yaw makes the arrow relative to where the camera faces.
		angle += cam.eulerAngles.y;

		UI_Element.eulerAngles = new Vector3(0, 0, angle);
	}
}
