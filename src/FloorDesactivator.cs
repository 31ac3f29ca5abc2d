/*
 * Hides a set of mesh renderers while a Car-tagged collider is inside the trigger and shows them
 * again when it leaves.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class FloorDesactivator : MonoBehaviour
{
    public MeshRenderer[] objectsToDisable;

    void Start()
    {
        // With an empty list the component disables itself, so neither trigger runs.
        if (objectsToDisable.Length < 1)
        {
            Debug.Log("Floor desactivator optimisation is not setted up proprely");
            enabled = false;
            return;
        }

    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.tag == "Car")
        {
            for (int i = 0; i < objectsToDisable.Length; i++)
            {
                objectsToDisable[i].enabled = false;
            }
        }
    }

    void OnTriggerExit(Collider collision)
    {
        if (collision.tag == "Car")
        {
            for (int i = 0; i < objectsToDisable.Length; i++)
            {
                objectsToDisable[i].enabled = true;
            }
        }
    }
}
