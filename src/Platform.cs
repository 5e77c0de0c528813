/*
 * Holding S turns the platform effector 180 degrees, reversing its one-way side, and releasing S
 * resets it.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    public PlatformEffector2D pEffector;

    void Update()
    {
        if (Input.GetKey(KeyCode.S))
        {
            pEffector.rotationalOffset = 180;
        }
        else
        {
            pEffector.rotationalOffset = 0;
        }
    }
}
