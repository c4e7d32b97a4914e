using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared game state: the maze level that ReadMap fills, and what the circle game keeps between
/// levels.
/// </summary>
public static class Units
{
    public enum StateGame
    {
        GAME_START,
        GAME_PLAY,
        GAME_PAUSE,
        GAME_WIN,
        GAME_LOSE
    }

    public static StateGame state;

    public static int ROW;
    public static int COLUMN;
    public static Index START;
    public static Index FINISH;

    public static List<Index> listHelp = new List<Index>();
    public static List<Wall> listWall = new List<Wall>();
    public static List<Index> listIceFloor = new List<Index>();
    public static List<Index> listEnemies = new List<Index>();
    public static List<Trap> listTrap = new List<Trap>();

    public static int LEVEL = 1;
    public static bool isRotate;
    public static bool rotateMap;
    public static int countRate;

    /// <summary>
    /// Empties every list, so a mode that reads none of ice, enemies or traps builds none.
    /// </summary>
    public static void ResetData()
    {
        listHelp = new List<Index>();
        listWall = new List<Wall>();
        listIceFloor = new List<Index>();
        listEnemies = new List<Index>();
        listTrap = new List<Trap>();
    }
}
