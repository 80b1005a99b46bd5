/*
 * Asset, created from the Game/Platform menu, holding one transform type, its multipliers, current
 * value and min/max bounds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Controllable", menuName = "Game/Platform")]
public class Controllable : ScriptableObject
{
    public TransformType transformType;
    public float negativeMultiplier;
    public float positiveMultiplier;
    public float currentValue;
    public float minValue;
    public float maxValue;
    public bool isNegative;
}
