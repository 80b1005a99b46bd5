/*
 * On contact with the player it reports a pop and a failure, tints the particle prefab with the
 * ball's two colours, spawns the particles and hides the ball's sprite.
 */
using UnityEngine;

public class BallPopper : MonoBehaviour
{

    public GameObject particle;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            Ball b = collision.collider.GetComponent<Ball>();
            b.controlManager.BallonPop();
            b.controlManager.Failed();

            ParticleSystem.MinMaxGradient pcol = new ParticleSystem.MinMaxGradient(b.color1, b.color2);
            ParticleSystem p_component = particle.GetComponent<ParticleSystem>();
            ParticleSystem.MainModule main = p_component.main;

            // Colour is set on the prefab before Instantiate, so the spawned copy starts with it.
            main.startColor = pcol;

            Instantiate(particle, collision.transform.position, Quaternion.identity);
            collision.collider.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
