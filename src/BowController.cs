/*
 * Runs a bow that shoots arrows only while unpaused; it starts paused. Unpause restarts a loop
 * that spawns an arrow on the bow, holds it for delay seconds, fires it with a sound and
 * animation, and waits again. Pause stops that loop and discards any unfired arrow. In homing mode
 * FixedUpdate turns the bow toward the player, and LateUpdate destroys fired arrows that leave the
 * bounds and stops tracking gone ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BowController : MonoBehaviour
{
    private Animator animator;

    public GameObject arrow;

    public float delay;
    public float arrowSpeed;

    public float leftBound;
    public float rightBound;
    public float bottomBound;
    public float topBound;

    private Transform target;
    private Rigidbody2D rb;

    public float rotateSpeed;

    public bool homing;

    private AudioManager audioManager;

    private List<GameObject> arrows = new List<GameObject>();

    private GameObject loadedArrow;

    private bool pause = true;

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponentInChildren<Animator>();
        // Animation speed follows arrow speed, so an arrowSpeed of 30 plays at half speed.
        animator.speed = arrowSpeed/60f;

    }

    public void Unpause(){
        pause = false;
        if (loadedArrow != null)
        {
            Destroy(loadedArrow);
        }
        // Stopping first keeps only one shooting loop running.
        StopAllCoroutines();
        StartCoroutine("StartShooting");
    }

    public void Pause(){
        pause = true;
        if (loadedArrow != null)
        {
            Destroy(loadedArrow);
        }
        StopAllCoroutines();
    }

    void FixedUpdate()
    {
		if (homing) {
            if (pause)
            {
                rb.angularVelocity = 0;
                return;
            }
            if (target == null)
            {
                // The player is looked up once and cached; with no Player tag the bow stops
                // turning.
                target = GameObject.FindWithTag("Player")?.transform;
			}
			if (target == null)
			{
				return;
			}

			Vector2 direction = (Vector2) target.position - rb.position;

			// Only the sign is used: it is negative when the player lies counterclockwise of the
			// bow's right axis, giving a counterclockwise spin, while zero or a positive value
			// spins it clockwise.
			float angleAmount = Vector3.Cross(direction, transform.right).z;

			float angle = rb.rotation + angleAmount;

			if(rb.rotation > angle)
			{
				rb.angularVelocity = rotateSpeed;
			}
			else{
				rb.angularVelocity = -rotateSpeed;
			}
		}
	}

    IEnumerator StartShooting(){
        yield return new WaitForSeconds(0.3f);
        while (true) {
            GameObject a = Instantiate(arrow, this.transform);
            loadedArrow = a;
            arrows.Add(a);
            // The arrow stays loaded on the bow for delay seconds. With the 0.5 s pause after
            // firing, a delay of 1 shoots every 1.5 s.
            yield return new WaitForSeconds(delay);
            loadedArrow = null;
            ShootArrow shootArrow = a.GetComponent<ShootArrow>();
            shootArrow.arrowSpeed = arrowSpeed;
            shootArrow.shoot();
            audioManager.Play("Arrow");
            animator.SetBool("shoot", true);
            yield return new WaitForSeconds(0.5f);
        }      
    }

    private void LateUpdate()
    {
        List<GameObject> toRemove = new List<GameObject>();
        // Removal is deferred to a second loop because changing a list during foreach throws.
        // Destroyed arrows compare equal to null, and arrows without a Rigidbody2D are dropped
        // from tracking without being destroyed.
        foreach (GameObject arrow in arrows) {
            if (arrow == null)
            {
                toRemove.Add(arrow);
                continue;
            }
            if (arrow.GetComponent<Rigidbody2D>() == null)
            {
                toRemove.Add(arrow);
                continue;
            }
            if (isOutOfBound(arrow.transform.position))
            {
                Destroy(arrow);
            }
        }

        foreach(GameObject t in toRemove)
        {
            arrows.Remove(t);
        }

    }

    /// <summary>
    /// Positions exactly on a bound count as inside.
    /// </summary>
    private bool isOutOfBound(Vector3 position)
    {
        if (position.x > rightBound)
        {
            return true;
        }
        if (position.x < leftBound)
        {
            return true;
        }
        if (position.y > topBound)
        {
            return true;
        }
        if (position.y < bottomBound)
        {
            return true;
        }
        return false;
    }


}
