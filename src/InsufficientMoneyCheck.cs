/*
 * Holds a button reference; enabling it does nothing.
 */
using UnityEngine;

public class InsufficientMoneyCheck : MonoBehaviour
{
    public GameObject adForMoneyButtom;

    void OnEnable()
    {
    }
}
