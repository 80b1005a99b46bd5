using UnityEngine;

public class FinishLine : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
        // Spins around the Y axis at 90 degrees a second.
        this.transform.Rotate(new Vector3(0, 90 * Time.deltaTime, 0));
    }
}
