/*
 * Loads the scene at a given build index, replacing the current scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CinemachineOut : MonoBehaviour
{

    public void ChangeScene(int index)
    {
        SceneManager.LoadScene(index);
    }
}
