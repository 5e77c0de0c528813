/*
 * Draws an editor gizmo sphere of radius size at this object, blue when color is 1 and red
 * otherwise.
 */
using UnityEngine;

public class PointsGizmos : MonoBehaviour
{
    public int color;
    public float size;
    void OnDrawGizmos()
    {
        if (color == 1){
            Gizmos.color = Color.blue;
        }else{
            Gizmos.color = Color.red;
        }
        Gizmos.DrawSphere(transform.position, size);
    }
}
