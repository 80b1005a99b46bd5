using UnityEngine;

public class BowString : MonoBehaviour
{

    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Clears the "shoot" flag that BowController sets on each shot.
    /// </summary>
    public void finishShoot()
    {
        animator.SetBool("shoot", false);
    }
}
