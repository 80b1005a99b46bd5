/*
 * ChangeScene loads the build index in nextScene; DisableImage turns off the Image and Animator
 * and destroys every child object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Transition : MonoBehaviour
{
    public int nextScene;

    private void ChangeScene()
    {
        SceneManager.LoadScene(nextScene);
    }

    private void DisableImage()
    {
        GetComponent<Image>().enabled = false;
        GetComponent<Animator>().enabled = false;

        foreach(Transform item in transform)
        {
            Destroy(item.gameObject);
        }
    }
}
