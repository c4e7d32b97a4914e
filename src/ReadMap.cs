/*
 * Parses the current level's JSON into the static Units fields that MapHandle builds from. Start,
 * finish and help points put y in the row field and x in the column field, while wall and trap
 * points are built with x first. The ice, enemy and trap lists are rebuilt only when the level has
 * entries and the game mode matches.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class ReadMap : MonoBehaviour
{

    public void ReadDataMap(int level)
    {
        string jsonFile = LoadResourceFile(level);

        var N = JSON.Parse(jsonFile);

        Units.ROW = N["r"].AsInt;

        Units.COLUMN = N["c"].AsInt;

        // Index takes row then column, so y goes in first here.
        Units.START = new Index(N["s"]["y"].AsInt, N["s"]["x"].AsInt);

        Units.FINISH = new Index(N["f"]["y"].AsInt, N["f"]["x"].AsInt);

        JSONArray arrHelp = N["h"].AsArray;
        Units.listHelp = new List<Index>();

        for (int i = 0; i < arrHelp.Count; i++)
        {
            int colHelp = arrHelp[i]["x"].AsInt;
            int rowHelp = arrHelp[i]["y"].AsInt;
            Units.listHelp.Add(new Index(rowHelp, colHelp));
        }

        JSONArray arr = N["w"].AsArray;

        Units.listWall = new List<Wall>();

        for (int i = 0; i < arr.Count; i++)
        {
            Wall wall = new Wall();

            // x lands in the row field and y in col; MapHandle's wall code reads them back in that
            // form.
            wall.index_O = new Index(arr[i]["o"]["x"].AsInt, arr[i]["o"]["y"].AsInt);
            wall.index_D = new Index(arr[i]["d"]["x"].AsInt, arr[i]["d"]["y"].AsInt);

            Units.listWall.Add(wall);
        }

        JSONArray arrIceFloor = N["i"].AsArray;

        // In other modes, or with no entries, Units.listIceFloor is left as it was.
        if (arrIceFloor.Count > 0 && GameManager.modeGame == GameManager.ModeGame.Ice_Floor)
        {
            Units.listIceFloor = new List<Index>();

            for (int i = 0; i < arrIceFloor.Count; i++)
            {
                // Read as floats and truncated toward zero, so 3.0 and 3.9 both give 3.
                int colIceFloor = (int)arrIceFloor[i]["x"].AsFloat;
                int rowIceFloor = (int)arrIceFloor[i]["y"].AsFloat;
                Units.listIceFloor.Add(new Index(rowIceFloor, colIceFloor));
            }
        }

        JSONArray arrEnemies = N["e"].AsArray;

        if (arrEnemies.Count > 0 && GameManager.modeGame == GameManager.ModeGame.Enemies)
        {
            Units.listEnemies = new List<Index>();

            for (int i = 0; i < arrEnemies.Count; i++)
            {
                int colEnemies = (int)arrEnemies[i]["x"].AsFloat;
                int rowEnemies = (int)arrEnemies[i]["y"].AsFloat;
                Units.listEnemies.Add(new Index(rowEnemies, colEnemies));
            }
        }

        JSONArray arrTraps = N["t"].AsArray;

        if (arrTraps.Count > 0 && GameManager.modeGame == GameManager.ModeGame.Traps)
        {
            Units.listTrap = new List<Trap>();

            for (int i = 0; i < arrTraps.Count; i++)
            {
                Trap trap = new Trap();

                // The facing string; MapHandle handles the cases l, d, r and u.
                trap.d = arrTraps[i]["d"].Value;
                trap.f = arrTraps[i]["f"].AsFloat;
                trap.s = arrTraps[i]["s"].AsFloat;
                trap.ds = arrTraps[i]["ds"].AsFloat;

                trap.v1 = new Index(arrTraps[i]["v1"]["x"].AsInt, arrTraps[i]["v1"]["y"].AsInt);
                trap.v2 = new Index(arrTraps[i]["v2"]["x"].AsInt, arrTraps[i]["v2"]["y"].AsInt);

                Units.listTrap.Add(trap);
            }
        }

    }

    public string LoadResourceFile(int level)
    {
        // Path is the mode name then the level, e.g. Enemies/12 under a Resources folder; if no
        // TextAsset is there, Resources.Load returns null and reading text throws.
        string path = GameManager.modeGame.ToString() + "/" + level.ToString().Replace(".json", string.Empty);

        TextAsset map = Resources.Load<TextAsset>(path);

        return map.text;
    }
}
