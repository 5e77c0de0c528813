/*
 * On trigger contact with a layer-6 object, calls that object's Player.TookPotion and destroys
 * this potion.
 */
using UnityEngine;

public class Potion : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            collision.GetComponent<Player>().TookPotion();
            Destroy(gameObject);
        }
    }
}
