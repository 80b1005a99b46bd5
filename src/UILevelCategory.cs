/*
 * Holds the label, progression text and slider of one category entry.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UILevelCategory : MonoBehaviour
{
    public TextMeshProUGUI category;
    public TextMeshProUGUI lvlProgression;
    public Slider slider;
}
