using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One circle level: flags is read one character at a time ("r" rotate, "t" termination, "e"
/// expansion, "a" go round), listShell from the inside out, speedRotate for the go-round ball.
/// </summary>
[Serializable]
public class Level
{
    public string flags;
    public List<Shell> listShell = new List<Shell>();
    public float speedRotate;
}
