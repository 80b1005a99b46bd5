/*
 * Deactivates its own GameObject through the private DisableActive method.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashController : MonoBehaviour
{
    private void DisableActive()
    {
        gameObject.SetActive(false);
    }
}
