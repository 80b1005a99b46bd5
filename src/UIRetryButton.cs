using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIRetryButton : MonoBehaviour
{
    private AudioManager audioManager;
    private GameManager gameManager;
    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameManager.instance;
        audioManager = AudioManager.instance;

        GetComponent<Button>().onClick.AddListener(() =>
        {
            audioManager.Play("Click");
            // Cleared before reloading, so the reloaded scene starts with isHint false.
            gameManager.isHint = false;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
