using System;
using UnityEngine;
/// <summary>
/// Groups a string, three floats and two Index values as one value.
/// </summary>
public struct Trap
{
    public string d;
    public float f;
    public float s;
    public float ds;
    public Index v1;
    public Index v2;
}
