using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudMovement : MonoBehaviour
{
    public float speed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("Animate");
    }

    void GoToPosition()
    {

        // The int overload gives -100 to 99.
        float xSpeed = Random.Range(-100, 100);
        float ySpeed = Random.Range(-100, 100);

        Vector3 randPos = this.transform.position + new Vector3(xSpeed * speed * Time.deltaTime, ySpeed * speed * Time.deltaTime, 0);

        // This moves only once every 5 s. With speed 1 and deltaTime 0.02 the offset is up to 2
        // units, and 1% of that is 0.02 units.
        this.transform.position = Vector3.Lerp(this.transform.position, randPos, 0.01f); //Move the game object, lerp to smooth move
    }

    IEnumerator Animate()
    {
        while (true)
        {
            GoToPosition();
            yield return new WaitForSeconds(5f);
        }
    }
}
