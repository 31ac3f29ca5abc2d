/*
 * Alternates two groups of traffic lights on a timer, keeping one group green and the other red,
 * and swaps them every interval seconds.
 */
using UnityEngine;

public class TrafficLightsManager : MonoBehaviour
{
    //two groups of streetlights
    //every interval reverse the lights
    public TrafficLight[] group1;
    public TrafficLight[] group2;
    public float interval;
    bool group1Green;
    void Start()
    {
        // The first call runs immediately. With group1Green starting false, group two turns green
        // first.
        InvokeRepeating("NextGroup",0, interval);
    }

    void NextGroup()
    {
        if (group1Green)
        {
            foreach (var t in group1)
            {
                t.TurnGreen();
            }
            foreach (var t in group2)
            {
                t.TurnRed();
            }
        }
        else
        {
            foreach (var t in group2)
            {
                t.TurnGreen();
            }
            foreach (var t in group1)
            {
                t.TurnRed();
            }
        }

        // Flipping after the switch makes the next call swap the groups.
        group1Green = !group1Green;
    }
}
