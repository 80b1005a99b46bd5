/*
 * Shows the end-of-level panel over a dark tint in its success or failed state and reveals a star
 * object for the earned count. It then either hooks a caller-supplied OnClick callback onto the
 * panel's button or disables that button. Success also reports the result through
 * GameManager.SuccessLevel. Both public methods use children cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostGameManager : MonoBehaviour
{
    public GameObject darkTint;
    private GameObject success, failed, star1, star2, star3;

    private void Start()
    {
        // Children are looked up by position: 0 is success and 1 is failed, and the stars come in
        // reverse order, 4 for star1 down to 2 for star3.
        success = transform.GetChild(0).gameObject;
        failed = transform.GetChild(1).gameObject;
        star1 = transform.GetChild(4).gameObject;
        star2 = transform.GetChild(3).gameObject;
        star3 = transform.GetChild(2).gameObject;
    }

    public void Failed(int nextLevel, GameManager gameManager, int index, OnClick onClick)
    {
        bool isNextUnlocked = true;

        darkTint.SetActive(true);

        success.SetActive(false);
        failed.SetActive(true);

        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);

        // With nextLevel at 0 the flag stays true, so the button keeps working and no level lookup
        // happens.
        if (nextLevel != 0)
        {
            isNextUnlocked = IsNextUnlocked(index, gameManager);
        }

        if(isNextUnlocked)
        {
            failed.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.AddListener(delegate
            {
                onClick();
            });
        }
        else
        {
            failed.transform.GetChild(2).gameObject.GetComponent<Button>().interactable = false;
        }
    }

    private bool IsNextUnlocked(int index, GameManager gameManager)
    {
        int nextIndex = index + 1;
        LevelManager nextLevel = gameManager.levelManagers[nextIndex];
        return gameManager.starToUnlock[nextLevel.levelType];
    }

    public void Success(int star, int nextLevel, GameManager gameManager, int index, OnClick onClick)
    {
        bool isNextUnlocked = true;

        darkTint.SetActive(true);

        success.SetActive(true);
        failed.SetActive(false);

        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);

        // Only one star object is turned on: a star of 2 shows star2 alone, and values outside 1
        // to 3 show none.
        if (star == 1)
        {
            star1.SetActive(true);
        }

        if (star == 2)
        {
            star2.SetActive(true);
        }

        if(star == 3)
        {
            star3.SetActive(true);
        }

        // Called before the unlock lookup below, so whatever it records is in place when the next
        // level's flag is read.
        gameManager.SuccessLevel(index, star);

        if (nextLevel!=0)
        {
            isNextUnlocked = IsNextUnlocked(index, gameManager);
        }

        if (isNextUnlocked)
        {
            success.transform.GetChild(1).gameObject.GetComponent<Button>().onClick.AddListener(delegate
            {
                onClick();
            });
        }
        else
        {
            success.transform.GetChild(1).gameObject.GetComponent<Button>().interactable = false;
        }

    }

    public delegate void OnClick();
}
