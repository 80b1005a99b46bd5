/*
 * Builds the main menu once GameManager exists: it stops the Clicking sound, shows the mute or
 * unmute toggle, and lists one entry per LevelType that has levels. Each entry is either a
 * clickable category with completed/total progress or a locked one stating its star threshold. A
 * coming-soon entry ends the list. When GameManager.levelIndex is nonzero, the level selector for
 * the stored category opens straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMainMenuManager : MonoBehaviour
{
    public GameObject lvlCategory;
    public GameObject lockedLvlCategory;
    public GameObject levelSelector;
    public GameObject levelSelectorPage;
    public GameObject mainMenuPage;
    public GameObject comingSoon;
    public AudioManager audioManager;
    public GameObject mute, unmute;

    private GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Initialize());

    }

    private IEnumerator Initialize()
    {
        yield return new WaitUntil(() => GameManager.instance != null);

        gameManager = GameManager.instance;
        audioManager = AudioManager.instance;

        if(audioManager.isPlaying("Clicking"))
        {
            audioManager.Stop("Clicking");
        }

        if(audioManager.isMuted)
        {
            unmute.SetActive(true);
        }
        else
        {
            mute.SetActive(true);
        }

        //Check Level Type & Star

        int[] stars = new int[] { 0, 5, 60, 100, 140 };


        float height = 0;

        // index follows each value's position in the LevelType enum and is also advanced for
        // skipped categories, so stars[index] stays matched to the category: the third value shows
        // "60 Stars to Unlock".
        int index = 0;

        foreach (LevelType category in Enum.GetValues(typeof(LevelType)))
        {

            // Categories with no levels get no entry and add no height.
            if (gameManager.levelCountType[category].Equals(0))
            {
                index += 1;
                continue;
            }

            height += 180f;

            if (gameManager.starToUnlock[category])
            {
                GameObject buttonCategory = Instantiate(lvlCategory, transform);
                UILevelCategory levelCategory = buttonCategory.GetComponent<UILevelCategory>();
                Button button = buttonCategory.GetComponent<Button>();

                levelCategory.category.SetText(category.ToString());
                levelCategory.lvlProgression.SetText(gameManager.completedLevelCountType[category] + " / " + gameManager.levelCountType[category]);

                // foreach gives each iteration its own category variable, so every button opens
                // the category it was built for.
                button.onClick.AddListener(delegate {
                    showLevelSelector(category);
                });

            }
            else
            {
                GameObject lockedCategory = Instantiate(lockedLvlCategory, transform);

                TextMeshProUGUI categoryText = lockedCategory.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>();
                TextMeshProUGUI lockedText = lockedCategory.transform.GetChild(3).gameObject.GetComponent<TextMeshProUGUI>();

                categoryText.SetText(category.ToString());
                lockedText.SetText(stars[index] + " Stars to Unlock");
            }

            index += 1;
        }
        height += 500f;
        Instantiate(comingSoon, transform);

        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        if(!gameManager.levelIndex.Equals(0))
        {
            levelSelector.GetComponent<UILevelSelectorManager>().levelType = gameManager.levelType;
            mainMenuPage.SetActive(false);
            levelSelectorPage.SetActive(true);
        }

        AppLovin.ShowAd(-10000f, -50000f);
    }

    private void showLevelSelector(LevelType category)
    {
        // Resetting scrollY starts the new category's list at the top.
        gameManager.scrollY = 0f;
        audioManager.Play("Click");
        // Both levelType fields are set before the page is activated, and UILevelSelectorManager
        // builds its list from levelType in OnEnable.
        gameManager.levelType = category;
        levelSelector.GetComponent<UILevelSelectorManager>().levelType = category;
        mainMenuPage.SetActive(false);
        levelSelectorPage.SetActive(true);
    }
}
