/*
 * Launches an arrow along its parent's rotation and detaches it, then keeps it pointing along its
 * velocity while in flight. On its first collision after launch it plays a tag-dependent sound,
 * spawns the hit effect and destroys itself.
 */
using UnityEngine;

public class ShootArrow : MonoBehaviour
{
    public float arrowSpeed;
    private Rigidbody2D rb;
    private bool running;
    public GameObject hit;
    private AudioManager audioManager;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        audioManager = AudioManager.instance;
    }

    public void shoot()
    {
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.mass = 0.1f;

        // The parent's angle must be read here, before the parent is cleared below.
        Vector2 direction = Quaternion.Euler(0, 0, transform.parent.localEulerAngles.z) * Vector2.right;
        rb.AddForce(direction * arrowSpeed);
        running = true;
        transform.parent = null;
    }

    void LateUpdate()
    {
        if(running)
        {
            Vector2 velocity = rb.velocity;
            // A zero velocity is skipped so a resting arrow keeps its angle instead of snapping to
            // 0°; a velocity of (1, 1) gives 45°.
            if(velocity != Vector2.zero)
            {
                float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
                transform.eulerAngles = new Vector3(0, 0, angle);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Contacts before shoot are ignored.
        if (running)
        {
            if (collision.collider.CompareTag("Player"))
            {
                audioManager.Play("ArrowHitBall");
            }

            if (collision.collider.CompareTag("Crate"))
            {
                float pitch = Random.Range(0.8f, 1.2f);
                audioManager.SetPitch("ArrowHitCrate", pitch);
                audioManager.Play("ArrowHitCrate");
            }

            Instantiate(hit, collision.contacts[0].point, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
