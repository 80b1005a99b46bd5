/*
 * Fires a projectile along its parent's rotation with force scaled by a random 0.95 to 1.05, and
 * on any collision spawns the hit effect at the first contact and destroys itself.
 */
using UnityEngine;

public class ShootGun : MonoBehaviour
{
    public float gunSpeed;
    private Rigidbody2D rb;
    public GameObject hit;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    public void shoot()
    {
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.mass = 0.01f;

        Vector2 direction = Quaternion.Euler(0, 0, transform.parent.localEulerAngles.z) * Vector2.right;

        rb.AddForce(direction * gunSpeed * Random.Range(0.95f, 1.05f));
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Instantiate(hit, collision.contacts[0].point, Quaternion.identity);
        Destroy(gameObject);
    }
}
