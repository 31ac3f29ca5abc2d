/*
 * Switches between three reflection components so that at most one is active, based on
 * FloorToActivate. A car entering the trigger applies the choice. Start disables the component
 * entirely if any reflection reference is missing.
 */
using UnityEngine;

public class FloorActivator : MonoBehaviour
{
    public MirrorReflectionCustom floorOne;
    public MirrorReflectionCustom floorTwo;
    public MirrorReflectionCustom floorThree;

    // floor to activate
    // 0 none
    // 1 floorOne
    // 2 floorTwo
    // 3 floorThree
    public int FloorToActivate;

    void Start()
    {
        if (floorOne == null || floorTwo == null || floorThree == null)
        {
            Debug.LogError("Render Target Desactivator not setted up proprely, HUGE performance problem fix FloorActivator.cs on Floor_X_Triger");
            enabled = false;
            return;
        }

        // An out-of-range number is only logged. The component stays enabled, and the default
        // branch then turns all three off.
        if (FloorToActivate < 0 || FloorToActivate > 3)
        {
            Debug.LogError("invalid floor number on FloorActivator.cs on Floor_X_Triger");
            return;
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Only colliders tagged Car trigger the switch.
        if (collision.tag == "Car")
        {
            // For example, a value of 2 turns off floors one and three and turns on floor two.
            switch (FloorToActivate)
            {
                //none are enabled
                case (0):
                    floorOne.enabled = false;
                    floorTwo.enabled = false;
                    floorThree.enabled = false;
                    break;
                case (1):
                    floorTwo.enabled = false;
                    floorThree.enabled = false;
                    floorOne.enabled = true;
                    break;
                case (2):
                    floorOne.enabled = false;
                    floorThree.enabled = false;
                    floorTwo.enabled = true;
                    break;
                case (3):
                    floorOne.enabled = false;
                    floorTwo.enabled = false;
                    floorThree.enabled = true;
                    break;
                default:
                    floorOne.enabled = false;
                    floorTwo.enabled = false;
                    floorThree.enabled = false;
                    break;
            }
        }
    }
}
