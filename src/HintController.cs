/*
 * Runs the hint panel, whose five child objects must sit at fixed indexes: close button, hint
 * count, cost, more-hints button and start-hint button. A hint for the current level costs the
 * integer value of its LevelType, or nothing once bought. The start button is enabled only when
 * the hint is bought or enough hints are held. CheckInterstitial re-checks ad readiness and that
 * rule every five seconds. After a rewarded ad is requested, AddHint waits for GameManager's hint
 * count to change. Closing unpauses ControlManager and hides the panel.
 */
using System.Collections;
using Scripts.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HintController : MonoBehaviour
{
    private GameManager gameManager;
    private ControlManager controlManager;
    private TextMeshProUGUI hint;
    private TextMeshProUGUI hintCost;
    private TextMeshProUGUI moreHintButtonText;
    private Button moreHintButton;
    private Button startHint;
    private Button closeButton;
    private LevelManager currentLevel;
    private int hintCount;

    private void Start()
    {
        gameManager = GameManager.instance;
        controlManager = ControlManager.instance;

        closeButton = transform.GetChild(0).gameObject.GetComponent<Button>();
        hint = transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>();
        hintCost = transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>();
        moreHintButton = transform.GetChild(3).gameObject.GetComponent<Button>();
        startHint = transform.GetChild(4).gameObject.GetComponent<Button>();
        // The label is the first child of the more-hints button.
        moreHintButtonText = transform.GetChild(3).GetChild(0).GetComponent<TextMeshProUGUI>();

        closeButton.onClick.AddListener(() =>
        {
            controlManager.Unpause();
            this.gameObject.SetActive(false);
        });
        hint.SetText($"Hint: {gameManager.getHintCount()}");
        hintCount = gameManager.getHintCount();
        // The level comes from ControlManager's index, read as a position in GameManager's sorted
        // list.
        currentLevel = gameManager.levelManagers[controlManager.levelIndex];
        var isHintBought = gameManager.isHintBought(currentLevel.code);
        if (!isHintBought)
        {
            // A LevelType whose value is 2 shows "Hint Cost: 2".
            hintCost.SetText($"Hint Cost: {(int) currentLevel.levelType}");
        }
        else
        {
            hintCost.SetText("Hint Cost: Free");
        }

        // The loop runs until this object is deactivated, which stops its coroutines.
        StartCoroutine(CheckInterstitial());

        moreHintButton.onClick.AddListener(() =>
        {
            AppLovin.ShowRewardedInterstitial();
            hint.SetText("Validating Hints...");
            // Any change to the hint count ends the wait, not only the ad reward.
            StartCoroutine(AddHint());
        });


        startHint.onClick.AddListener(() =>
        {
            controlManager.StartHint();
        });
    }

    /// <summary>
    /// Uses the same rule as CheckInterstitial: with a cost of 3 and the hint not bought, holding 2
    /// disables start and holding 3 enables it.
    /// </summary>
    IEnumerator AddHint()
    {
        yield return new WaitUntil(() => gameManager.getHintCount() != hintCount);
        hintCount = gameManager.getHintCount();
        hint.SetText($"Hint: {gameManager.getHintCount()}");
        var isHintBought = gameManager.isHintBought(currentLevel.code);
        if (isHintBought)
        {
            startHint.interactable = true;
        }
        else if(gameManager.getHintCount() < (int) currentLevel.levelType)
        {
            startHint.interactable = false;
        }
        else
        {
            startHint.interactable = true;
        }
    }

    IEnumerator CheckInterstitial()
    {
        while (true)
        {
            if (AppLovin.IsIncentInterstitialReady())
            {
                moreHintButton.interactable = true;
                moreHintButtonText.SetText("Get 3 More Hints");
            }
            else
            {
                moreHintButton.interactable = false;
                moreHintButtonText.SetText("Searching for Ads...");
            }

            var isHintBought = gameManager.isHintBought(currentLevel.code);
            if (isHintBought)
            {
                startHint.interactable = true;
            }
            else if (gameManager.getHintCount() < (int) currentLevel.levelType)
            {
                startHint.interactable = false;
            }
            else
            {
                startHint.interactable = true;
            }

            // WaitForSeconds uses scaled time, so while an ad holds timeScale at 0 these checks
            // pause too.
            yield return new WaitForSeconds(5f);
        }
    }
}
