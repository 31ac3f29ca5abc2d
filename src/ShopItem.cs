using UnityEngine;

/// <summary>
/// Shop data on each truck prefab: its health and the car prefab that it carries.
/// </summary>
public class ShopItem : MonoBehaviour
{
	#region fields
	public float health = 100f;
	public GameObject car;
	#endregion
}
