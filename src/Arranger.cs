/*
 * In edit mode, places each child i at i times (x, y, z) on every update. It removes itself when
 * play starts.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Arranger : MonoBehaviour
{
    /// <summary>
    /// Only z gets 5; x and y start at 0.
    /// </summary>
    public float x,y,z = 5;

    public void Arrange()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            child.transform.localPosition = new Vector3(x * i, y * i, z * i);
        }
    }

    void Start()
    {
        if (Application.isPlaying) Destroy(this);
    }

    void Update()
    {
        Arrange();
    }
}
