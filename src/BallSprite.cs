using UnityEngine;
using UnityEngine.UI;
public class BallSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GameManager gm = GameManager.instance;
        // Needs GameManager.instance and its ball to be set before this Start runs.
        GetComponent<Image>().sprite = gm.ball.gameObject.GetComponent<SpriteRenderer>().sprite;

    }


}
