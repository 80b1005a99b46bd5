/*
 * Plays one of three WoodDrop sounds when a crate collides, louder for harder impacts; arrow hits
 * make no sound.
 */
using UnityEngine;

public class CrateController : MonoBehaviour
{

    private AudioManager audioManager;

    private void Start()
    {
        audioManager = AudioManager.instance;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Arrow"))
        {
            return;
        }
        ObjectManager objectManager = collision.collider.gameObject.GetComponent<ObjectManager>();
        float fullVolumeMagnitude = 50f;
        float minimumMagitude = 4f;
        // Collisions with an ObjectManager use lower thresholds, so a 6.25 impact gives volume
        // 0.25 rather than 0.0625.
        if (objectManager)
        {
            fullVolumeMagnitude = 12.5f;
            minimumMagitude = 1f;
        }


        // The integer upper bound is exclusive, so this picks 1, 2 or 3.
        int randint = Random.Range(1, 4);
        string soundName = string.Format("WoodDrop{0}", randint);
        float magnitude = collision.relativeVelocity.magnitude;
        float volume = 0;
        float pitch = 0.5f;
        if (magnitude > minimumMagitude)
        {
            // Louder with impact speed, up to 0.5 at fullVolumeMagnitude.
            volume = Mathf.Lerp(0, 0.5f, magnitude / fullVolumeMagnitude);
            pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            audioManager.SetVolume(soundName, volume);
            audioManager.SetPitch(soundName, pitch);
            audioManager.Play(soundName);
        }
    }

}
