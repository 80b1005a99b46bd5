/*
 * Reacts to the ball's contacts. Reaching a Finish trigger reports completion and spawns stars.
 * Other collisions play an impact sound whose volume and pitch scale with relative speed.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public ControlManager controlManager;
    public GameObject stars;

    public Color color1;
    public Color color2;

    private AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Finish")){
            controlManager.Finish();
            Instantiate(stars, transform.position, Quaternion.identity);
            
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Nails and arrows make no impact sound.
        if (collision.collider.CompareTag("Nail") || collision.collider.CompareTag("Arrow"))
            return;

        float impactMagnitude = collision.relativeVelocity.magnitude;

        float currentVolume = 0;
        float currentPitch = 0.5f;

        // Crates holding a tilemap or grid play BallToSoil above speed 1. Lerp clamps t to 0–1, so
        // 1.5 gives t 0.75, volume 0.875 and pitch 1.25, and anything from 2 up gives volume 1 and
        // pitch 1.5.
        if ((collision.collider.gameObject.GetComponentInChildren<UnityEngine.Tilemaps.TilemapRenderer>() || collision.collider.gameObject.GetComponentInChildren<UnityEngine.Grid>()) && !collision.collider.CompareTag("Arrow") && collision.collider.CompareTag("Crate") && impactMagnitude > 1)
        {
            currentVolume = Mathf.Lerp(0.5f, 1, impactMagnitude / 2);
            currentPitch = Mathf.Lerp(0.5f, 1.5f, impactMagnitude / 2);
            // These setters change the shared source, so the values stay until the next hit sets
            // them again.
            audioManager.SetVolume("BallToSoil", currentVolume);
            audioManager.SetPitch("BallToSoil", currentPitch);
            audioManager.Play("BallToSoil");
            return;
        }
        else if (impactMagnitude > 1 && impactMagnitude < 5)
        {

            currentVolume = Mathf.Lerp(0.5f, 1, impactMagnitude / 5);
            currentPitch = Mathf.Lerp(0.5f, 1.5f, impactMagnitude / 5);
            audioManager.SetVolume("BallHit3", currentVolume);
            audioManager.SetPitch("BallHit3", currentPitch);
            audioManager.Play("BallHit3");
        }
        else if (impactMagnitude > 5 && impactMagnitude < 10)
        {
            currentVolume = Mathf.Lerp(0.5f, 1, impactMagnitude / 10);
            currentPitch = Mathf.Lerp(0.5f, 1.5f, impactMagnitude / 10);
            audioManager.SetVolume("BallHit2", currentVolume);
            audioManager.SetPitch("BallHit2", currentPitch);
            audioManager.Play("BallHit2");
        }
        else if (impactMagnitude > 10)
        {
            // Speed is divided by 50, so 25 gives volume 0.75 and pitch 1, and 50 or more clamps
            // to volume 1 and pitch 1.5.
            currentVolume = Mathf.Lerp(0.5f, 1, impactMagnitude / 50f);
            currentPitch = Mathf.Lerp(0.5f, 1.5f, impactMagnitude / 50f);
            audioManager.SetVolume("BallHit1", currentVolume);
            audioManager.SetPitch("BallHit1", currentPitch);
            audioManager.Play("BallHit1");

        }

    }
}
