/*
 * Reports any collider on the car layer that enters this trigger to the game manager as a water
 * collision, passing its parent car player.
 */
using UnityEngine;

public class KillZone : MonoBehaviour
{
    public const int LAYER_CAR = 14;

    void OnTriggerEnter(Collider collision)
    {

        if (collision.gameObject.layer == LAYER_CAR)
        {
            GameManager.instance.WaterCollision(collision.gameObject.transform.GetComponentInParent<CarPlayer>());
        }
    }
}
