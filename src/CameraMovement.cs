/*
 * Makes the camera follow the player every frame at z = -10. When lockCamera is set, each axis is
 * clamped separately to its bounds, so x = 12 with maxX = 10 gives 10.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public GameObject player;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    public bool lockCamera;

    private void Update()
    {
        float x = player.transform.position.x;
        if (lockCamera)
        {
            if (x > maxX)
                x = maxX;
            else if (x < minX)
                x = minX;
        }
        float y = player.transform.position.y;
        if (lockCamera)
        {
            if (y > maxY)
                y = maxY;
            else if (y < minY)
                y = minY;
        }
        transform.position = new Vector3(x, y, -10f);
    }
}
