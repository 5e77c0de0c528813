/*
 * Moves a projectile horizontally at constant speed, hits an object on layer 6 through its Player
 * component, and destroys itself on touching anything except layer 7.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed;

    public SpriteRenderer sr;
    public Rigidbody2D rb;

    private void Update()
    {
        // flipX true sends the bullet right. Enemy.ShootNow inverts the shooter's flipX, so a
        // shooter facing left fires left.
        if (sr.flipX)
        {
            rb.velocity = new Vector2(speed, 0);
        }
        else
        {
            rb.velocity = new Vector2(-speed, 0);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 6)
        {
            collision.GetComponent<Player>().PlayerTookHit(!sr.flipX);
            Destroy(gameObject);
        }
        else if(collision.gameObject.layer != 7)
            Destroy(gameObject);
    }
}
