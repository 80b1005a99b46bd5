using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIGoToMainMenuButton : MonoBehaviour
{
    private AudioManager audioManager;
    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;

        GetComponent<Button>().onClick.AddListener(() =>
        {
            audioManager.Play("Click");
            // Loads build index 0. The click sound is started just before the scene changes.
            SceneManager.LoadScene(0);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
