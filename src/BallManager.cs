/*
 * Serializable wrapper exposing a single GameObject reference to the inspector.
 */
using UnityEngine;

[System.Serializable]
public class BallManager
{
    public GameObject gameObject;
}
