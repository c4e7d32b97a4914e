/*
 * Serializable value pair of a bin string and speed, editable in Unity's inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct Shell
{
    public string bin;
    public float speed;
}
