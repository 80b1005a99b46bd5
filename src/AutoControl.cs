/*
 * Serializable pair holding a time in seconds and a pressed flag.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoControl
{
    public float seconds;
    public bool pressed;
}
