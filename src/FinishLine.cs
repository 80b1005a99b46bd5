using UnityEngine;

public class FinishLine : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
        // Spins around the Y axis at 90 degrees for each frame's fixed step.
        this.transform.Rotate(new Vector3(0, 90 * Time.fixedDeltaTime, 0));
    }
}
