/*
 * Finds its red and green light objects among its direct children by tag. TurnGreen and TurnRed
 * toggle them and the violation trigger. While red, a car entering the trigger shows the red-light
 * message.
 */
using System.Collections.Generic;

using UnityEngine;

public class TrafficLight : MonoBehaviour
{
    public BoxCollider trigger;
    public RedTrafficText text;
    public List<GameObject> redLights = new List<GameObject>();
    public List<GameObject> greenLights = new List<GameObject>();

    void Awake()
    {
        SetLights();
        // Throws if no object named TrafficText exists in the scene.
        text = GameObject.Find("TrafficText").GetComponent<RedTrafficText>();
    }

    private void SetLights()
    {
        // Only direct children are scanned. Untagged children are ignored.
        foreach (Transform child in transform)
        {
            if (child.tag == "RedLight")
            {
                redLights.Add(child.gameObject);
            }
            else if (child.tag == "GreenLight")
            {
                greenLights.Add(child.gameObject);
            }
        }

        trigger = GetComponent<BoxCollider>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == KillZone.LAYER_CAR)
        {
            if (text != null) text.ShowRedPassed();
        }
    }

    public void TurnGreen()
    {
        foreach (GameObject greenLight in greenLights)
        {
            greenLight.SetActive(true);
        }
        foreach (GameObject redLight in redLights)
        {
            redLight.SetActive(false);
        }
        // Disabling the trigger on green means cars pass without a violation.
        trigger.enabled = false;
    }

    public void TurnRed()
    {
        foreach (GameObject greenLight in greenLights)
        {
            greenLight.SetActive(false);
        }
        foreach (GameObject redLight in redLights)
        {
            redLight.SetActive(true);
        }
        // Re-enabling it makes entries count as running the red light.
        trigger.enabled = true;
    }
}
