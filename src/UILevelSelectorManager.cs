/*
 * Rebuilds the level grid each time the object is enabled, listing only levels of levelType, then
 * restores the scroll position saved in GameManager.scrollY. Each button's look depends on its
 * star count. Clicking one saves the scroll position, points the Transition object at the level's
 * scene and starts its animation.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UILevelSelectorManager : MonoBehaviour
{
    public LevelType levelType;
    public GameObject levelButton;
    private GameManager gameManager;
    private GameObject transition;
    private AudioManager audioManager;

    private void Start()
    {
        transition = GameObject.Find("Transition");
        audioManager = AudioManager.instance;
    }

    private void OnEnable()
    {
        destroyChildren();

        // OnEnable runs before Start, so GameManager is fetched here; transition and audioManager
        // from Start are only used later, inside click handlers.
        if (gameManager == null)
        {
            gameManager = GameManager.instance;
        }

        GameObject button;

        float height = 0f;
        int j = 0;

        List<LevelManager> levels = gameManager.levelManagers.FindAll(obj => obj.levelType.Equals(levelType));

        foreach (LevelManager level in levels)
        {

            if(j == 4)
            {
                j = 0;
            }

            if(j==0)
            {
                height += 160;
            }

            j++;

            button = Instantiate(levelButton, transform);

            // Starred levels use child 1 for the number and child star + 1 for the star image, so
            // 3 stars shows child 4; unstarred levels use child 0.
            if(level.star > 0)
            {
                button.transform.GetChild(1).gameObject.SetActive(true);
                button.transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(level.lvlNumber.ToString());

                button.transform.GetChild(level.star + 1).gameObject.SetActive(true);
            }
            else
            {
                button.transform.GetChild(0).gameObject.SetActive(true); 
                button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(level.lvlNumber.ToString());
            }


            button.GetComponent<Button>().onClick.AddListener(delegate {
                // Saved so the next rebuild of this list scrolls back to the same place.
                gameManager.scrollY = transform.position.y;
                transition.GetComponent<Transition>().nextScene = level.sceneIndex;

                transition.GetComponent<Animator>().enabled = true;
                transition.GetComponent<Image>().enabled = true;
                transition.GetComponent<Animator>().SetTrigger("Done");
                audioManager.Play("Click");
            });
        }

        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        transform.position = new Vector3(transform.position.x, gameManager.scrollY, transform.position.z);
    }

    private void destroyChildren()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
