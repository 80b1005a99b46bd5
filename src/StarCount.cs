/*
 * Waits until GameManager.instance exists, then writes the total star count into the
 * TextMeshProUGUI on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class StarCount : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(SetStar());
    }

    private IEnumerator SetStar()
    {
        yield return new WaitUntil(() => GameManager.instance != null);

        GameManager gameManager = GameManager.instance;

        GetComponent<TextMeshProUGUI>().SetText(gameManager.getTotalStar().ToString());
    }

}
