/*
 * Triggers once when the Player enters: plays a sound, spawns particles, hides the first two
 * children and turns the effect body from its starting angle to rotateAmount over fixed steps.
 */
using System.Collections;
using UnityEngine;

public class KeyController : MonoBehaviour
{
    public GameObject particle;
    public GameObject effect;
    public float rotateAmount;
    public float rotateSpeed;
    private Rigidbody2D rb;
    private float initialAngle;
    private bool enable = true;
    private AudioManager audioManager;

    void Start()
    {
        rb = effect.GetComponent<Rigidbody2D>();
        initialAngle = effect.transform.eulerAngles.z;
        audioManager = AudioManager.instance;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!enable)
        {
            return;
        }

        if (collision.CompareTag("Player"))
        {
            enable = false;
            audioManager.Play("Swing");
            StartCoroutine("RotateOther");
            Instantiate(particle, transform.position, Quaternion.identity);
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    IEnumerator RotateOther()
    {
        while (true)
        {
            // rotateSpeed acts as the Lerp fraction and grows by 0.025 each physics step. Lerp
            // clamps the fraction at 1, so starting from 0 the angle lands exactly on rotateAmount
            // after about 40 steps and the loop ends at its next yield.
            var angle = Mathf.Lerp(initialAngle, rotateAmount, rotateSpeed);
            rotateSpeed += 0.025f;
            rb.MoveRotation(angle);
            if (angle.Equals(rotateAmount))
            {
                StopAllCoroutines();
            }

            yield return new WaitForFixedUpdate();
        }
    }
}
