/*
 * Fills its content area with one button per ball in GameManager, each showing the ball's sprite;
 * picking one plays a click, stores the ball and reloads the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIBallPicker : MonoBehaviour
{
    public GameObject Button;
    private AudioManager audioManager;
    public GameManager gameManager;
   

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameManager.instance;
        audioManager = AudioManager.instance;

        float height = 0f;

        int j = 0;

        // Rows hold four buttons and each new row adds 160 to the height: five balls give j values
        // 1 to 4 then 1, so 320.
        foreach (BallManager ball in gameManager.ballManagers)
        {
            if(j==4)
            {
                j = 0;
            }

            if(j==0)
            {
                height += 160;
            }
            j++;

            GameObject buttonBall = Instantiate(Button, transform);

            buttonBall.GetComponent<Button>().onClick.AddListener(() => ChangeBall(ball));

            // Index 1 skips the first Image found, which is the button's own if it has one.
            buttonBall.GetComponentsInChildren<Image>()[1].sprite = ball.gameObject.GetComponent<SpriteRenderer>().sprite;
        }

        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    private void ChangeBall(BallManager ball)
    {
        audioManager.Play("Click");
        gameManager.SetBall(ball);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
