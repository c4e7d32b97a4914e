/*
 * Holds the selected game modes, the current level number and the scene names as static state
 * shared across scenes, and saves the best level for each circle mode in PlayerPrefs.
 */
using UnityEngine;

public class GameManager
{
	public enum ModeGame
	{
        Classic=0,
        Enemies=1,
        Fog=2,
        Ice_Floor=3,
        Time_Trial=4,
        Traps=5
	}
    public enum MODEGAME_CIRCLE
    {
        Classic=0,
        Termination=1,
        Expansion=2,
        Go_round=3,
    }
    /// <summary>
    /// Stored mode; GamePlayController.Start reads it to turn on the countdown for Time_Trial.
    /// </summary>
    public static GameManager.ModeGame modeGame;
    public static GameManager.MODEGAME_CIRCLE modeGameCircle;
    public static int NUMBER_LEVEL=1;

    public const string SCENE_HOME = "Home";
    public const string SCENE_GAMEPLAY = "MainLevel";

    public static void SaveBestLevel(GameManager.MODEGAME_CIRCLE mode, int level)
    {
        // The key joins "BestLevel" with the enum name, so Expansion gives "BestLevelExpansion";
        // GetBestLevel reads the same key and returns 0 when nothing was saved.
        PlayerPrefs.SetInt("BestLevel"+mode.ToString(), level);
    }

    public static int GetBestLevel(GameManager.MODEGAME_CIRCLE mode)
    {
        return PlayerPrefs.GetInt("BestLevel" + mode.ToString());
    }
}
