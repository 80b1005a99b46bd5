/*
 * Pause and Unpause stop and resume game time through Time.timeScale; Close clears the animator's
 * isOpened flag, and Disable deactivates the object.
 */
using UnityEngine;

public class UIDarkTint : MonoBehaviour
{
    Animator animator;
    // Start is called before the first frame update
    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void Pause()
    {
        Time.timeScale = 0f;
    }

    public void Unpause()
    {
        Time.timeScale = 1f;
    }

    public void Close()
    {
        animator.SetBool("isOpened", false);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
