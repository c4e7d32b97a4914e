using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The circle game's levels for each mode, indexed by level - 1 (Resources/MapData).
/// </summary>
public class MapData : ScriptableObject
{
    public List<Level> classic = new List<Level>();
    public List<Level> termination = new List<Level>();
    public List<Level> expansion = new List<Level>();
    public List<Level> goRound = new List<Level>();
}
