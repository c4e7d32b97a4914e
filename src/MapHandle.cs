/*
 * Builds a level's board from the data ReadMap loads into Units, then animates it in. Inits, run
 * from Awake, allocates gridData and listGrid, links each cell to its neighbours, puts walls on
 * cell edges, derives each cell's open directions, then places the player, finish, ice, enemies
 * and traps. The order matters because later steps read what earlier ones built. Start then scales
 * the container to the column count and hands the hint path to lineHelp. Walls drop in row by row,
 * and every other piece grows from zero once the last row has begun dropping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapHandle : MonoBehaviour
{
    public GameObject gridPrefab;
    public GameObject wallPrefab;
    public GameObject startPrefab;
    public GameObject finishPrefab;
    public GameObject icePrefab;
    public GameObject[] enemiesPrefab;
    public GameObject trapPrefab;

    public Transform tfContainer;
    public ReadMap readMap;

    /// <summary>
    /// Every cell in creation order, row by row, so loops over this list and over gridData see the
    /// same cells.
    /// </summary>
    public List<Grid> listGrid = new List<Grid>();
    /// <summary>
    /// Hint path for the line helper: gridStart first, then the level's help cells in file order;
    /// left empty in Traps mode or when the level has none.
    /// </summary>
    public List<Grid> listGridHelp = new List<Grid>();
    /// <summary>
    /// Indexed [row, column]; allocated in Inits from Units.ROW and Units.COLUMN before CreateMap
    /// fills it.
    /// </summary>
    public Grid[,] gridData;

    public Grid gridStart;
    public Grid gridFinish;

    public LineRenderHelp lineHelp;

    public List<GameObject> listEnemies;

    /// <summary>
    /// Container scale; this default is overwritten by SceneRatio in Start.
    /// </summary>
    public float ratio = 0.78f;
    /// <summary>
    /// Height above its resting place at which each wall spawns; MoveWall slides it down by the
    /// same amount.
    /// </summary>
    public float hight = 12f;

    /// <summary>
    /// Seconds a wall takes to drop in MoveWall.
    /// </summary>
    private float duration = 0.25f;
    /// <summary>
    /// Seconds a piece takes to grow from zero to full size in ScaleObjStartGame.
    /// </summary>
    private float durationScale = 0.25f;

    void Awake()
    {
        // Building in Awake means Player.Start, which reads its grid, finds it already assigned by
        // SetStart_Finish.
        Inits();
    }


    void Start()
    {
        // The comparison is exact, so any aspect other than this float value gets the extra
        // scaling of MultiScene.
        if (Camera.main.aspect != 0.6666667f)
        {
            MultiScene();
        }

        SceneRatio();
        SetLineHelp();
    }

    public void SceneRatio()
    {
        // Fits the board to a width of 5.46 units: with Units.COLUMN = 7 the ratio is 0.78, so
        // each one-unit cell ends up 0.78 wide.
        ratio = 5.46f / Units.COLUMN;
        tfContainer.localScale = Vector3.one * ratio;
    }

    public void MultiScene()
    {
        float fixedWidth = 0.5625f;
        float currentWidth = (float)Screen.width / Screen.height;
        // Scales by the screen's width-to-height against 0.5625: a 1080 by 1920 screen gives
        // 0.5625 / 0.5625 = 1, a 1080 by 1620 screen gives 0.6667 / 0.5625 ≈ 1.19.
        float ratioHeight = currentWidth / fixedWidth;

        this.transform.localScale = Vector3.one * ratioHeight;
    }

    public void Inits()
    {
        Units.ResetData();

        // Refills the Units fields for GameManager.NUMBER_LEVEL; every step below reads them.
        readMap.ReadDataMap(GameManager.NUMBER_LEVEL);

        gridData = new Grid[Units.ROW, Units.COLUMN];

        CreateMap(Units.ROW, Units.COLUMN);

        // Runs right after CreateMap, since neighbour links need every cell of gridData in place.
        SetBoundGrid();

        SetWall();

        // Starts the wall drop only after SetWall has created every wall.
        SortMap(Units.ROW, Units.COLUMN);

        // Must follow SetWall: open directions are whatever listDirectionWall lacks once all walls
        // are recorded.
        SetDirectionGridMove();

        SetStart_Finish();

        SetIce();

        SetEnemies();

        // Comes after SetDirectionGridMove because GetDistanceTrap walks listDirectionMove.
        Traps();

        // Last, since the hint path starts with gridStart from SetStart_Finish.
        SetListHelp();
    }

    /// <summary>
    /// Starts one MoveWall coroutine per wall, delayed 0.1 s per row index, so row 0 drops at once
    /// and row 4 begins at 0.4 s.
    /// </summary>
    public void SortMap(int row, int column)
    {
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                Grid grid = gridData[i, j];

                for (int k = 0; k < grid.listWall.Count; k++)
                {
                    StartCoroutine(MoveWall(grid.listWall[k].gameObject, i * 0.1f));
                }
            }
        }
    }

    /// <summary>
    /// Waits timeDelay, lerps the wall down by hight over duration seconds, then snaps it to the
    /// end point so an uneven last frame cannot leave it short; each wall plays one click as it
    /// lands.
    /// </summary>
    IEnumerator MoveWall(GameObject obj, float timeDelay = 0)
    {
        yield return new WaitForSeconds(timeDelay);
        Vector2 start = obj.transform.localPosition;
        Vector2 end = new Vector2(obj.transform.localPosition.x, obj.transform.localPosition.y - hight);

        float timeMove = 0;
        while (timeMove < duration)
        {
            timeMove += Time.deltaTime;

            obj.transform.localPosition = Vector3.Lerp(start, end, timeMove / duration);

            yield return null;
        }

        obj.transform.localPosition = end;
        SoundController.soundController.ButtonClick_1();

    }

    /// <summary>
    /// Centres the board on the container's origin, shifting by half a cell for an even count: with
    /// column = 4, j runs 0 to 3 and indexX is -1.5, -0.5, 0.5, 1.5; with column = 5 it is -2 to 2.
    /// Rows map to local y the same way, so higher rows sit higher.
    /// </summary>
    public void CreateMap(int row, int column)
    {
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                Grid grid = CreateGrid();

                float indexX;
                float indexY = 0;

                if (column % 2 == 0)
                {
                    indexX = j - column / 2 + .5f;
                }
                else
                {
                    indexX = j - column / 2;
                }

                if (row % 2 == 0)
                {
                    indexY = i - row / 2 + .5f;
                }
                else
                {
                    indexY = i - row / 2;
                }

                grid.transform.localPosition = new Vector2(indexX, indexY);

                grid.SetPosition(i, j);

                gridData[i, j] = grid;

                listGrid.Add(grid);
            }
        }
    }

    /// <summary>
    /// Reparents under tfContainer and resets local scale to one, so each cell is one local unit
    /// and the container's scale from SceneRatio sizes the whole board.
    /// </summary>
    public Grid CreateGrid()
    {
        GameObject obj = Instantiate(gridPrefab);

        Grid grid = obj.GetComponent<Grid>();

        grid.transform.SetParent(tfContainer);

        grid.transform.localScale = Vector3.one;

        return grid;
    }

    /// <summary>
    /// Fills bource slot j with the in-bounds neighbour from GetIndex's j-th entry; slots whose
    /// neighbour falls outside the board are left unchanged.
    /// </summary>
    public void SetBoundGrid()
    {
        for (int i = 0; i < listGrid.Count; i++)
        {
            Grid grid = listGrid[i];

            Index[] ind = GetIndex(grid);

            for (int j = 0; j < ind.Length; j++)
            {
                if (CheckVisible(ind[j].row, ind[j].col))
                {
                    grid.bource[j] = gridData[ind[j].row, ind[j].col];
                }
            }
        }
    }

    /// <summary>
    /// Neighbour order is left, above, right, below: column - 1, row + 1, column + 1, row - 1,
    /// where row + 1 is above because CreateMap raises y with the row.
    /// </summary>
    public Index[] GetIndex(Grid grid)
    {
        int row = grid.row;
        int column = grid.column;

        return new Index[] {
                new Index(row,column - 1),
                new Index(row + 1,column),
                new Index(row,column + 1),
                new Index(row - 1,column)
            };
    }

    public bool CheckVisible(int row, int column)
    {
        // True only for 0 <= row < Units.ROW and 0 <= column < Units.COLUMN.
        if (((row >= 0) && (row < Units.ROW)) && ((column >= 0) && (column < Units.COLUMN)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each wall joins two points. ReadMap builds them with x in the row field and y in the col
    /// field, so gridData[col, row] below means gridData[y, x]. When both points share an x the
    /// wall is vertical and goes on the left edge of the cell at the smaller corner; otherwise it
    /// is horizontal and goes on that cell's bottom edge.
    /// </summary>
    public void SetWall()
    {
        for (int k = 0; k < Units.listWall.Count; k++)
        {
            Wall wall = Units.listWall[k];
            Grid grid = GetGridWall(wall.index_O, wall.index_D);

            if (grid != null)
            {
                if (wall.index_O.row == wall.index_D.row)
                {
                    CreateWall(grid, Grid.DirectionGrid.Left);
                }
                else
                {
                    CreateWall(grid, Grid.DirectionGrid.Bottom);
                }
            }
            else
            {
                // The corner cell is off the board, as for a wall along the right or top border,
                // so the wall goes instead on the right edge of the cell one x to the left, or the
                // top edge of the cell one y below.
                if (wall.index_O.row == wall.index_D.row)
                {
                    Grid grids = gridData[Mathf.Min(wall.index_O.col, wall.index_D.col), wall.index_O.row - 1];
                    CreateWall(grids, Grid.DirectionGrid.Right);
                }
                else
                {
                    Grid grids = gridData[wall.index_O.col - 1, Mathf.Min(wall.index_O.row, wall.index_D.row)];
                    CreateWall(grids, Grid.DirectionGrid.Top);
                }
            }
        }
    }

    /// <summary>
    /// Returns the cell whose lower-left corner is the wall's smaller point, read as
    /// gridData[smaller col field, smaller row field], or null if that pair lies outside the board;
    /// the first index is bounded by Units.ROW and the second by Units.COLUMN, matching gridData's
    /// shape.
    /// </summary>
    public Grid GetGridWall(Index ind1, Index ind2)
    {
        int colLeft = Mathf.Min(ind1.col, ind2.col);
        int rowLeft = Mathf.Min(ind1.row, ind2.row);

        if (((colLeft >= 0) && (colLeft < Units.ROW)) && ((rowLeft >= 0) && (rowLeft < Units.COLUMN)))
        {
            return gridData[colLeft, rowLeft];
        }

        return null;
    }

    /// <summary>
    /// Spawns the wall under the cell, half a cell toward the chosen edge and raised by hight for
    /// MoveWall to drop, rotated 90 degrees for top and bottom edges; the blocked direction is
    /// recorded on this cell and, through SetWallGrid, on the cell across the edge.
    /// </summary>
    public  void CreateWall(Grid grid, Grid.DirectionGrid dir)
    {
        GameObject wall = Instantiate(wallPrefab);
        wall.transform.SetParent(grid.transform);
        wall.transform.localScale = Vector3.one;

        // SortMap animates every object in listWall.
        grid.listWall.Add(wall);

        switch (dir)
        {
            case Grid.DirectionGrid.Left:
                wall.transform.localPosition = new Vector3(-0.5f, hight, 0);
                grid.listDirectionWall.Add(Grid.DirectionGrid.Left);
                SetWallGrid(grid, Grid.DirectionGrid.Left);
                break;
            case Grid.DirectionGrid.Top:
                wall.transform.localPosition = new Vector3(0, 0.5f + hight, 0);
                wall.transform.localEulerAngles = new Vector3(0, 0, 90);
                grid.listDirectionWall.Add(Grid.DirectionGrid.Top);
                SetWallGrid(grid, Grid.DirectionGrid.Top);
                break;
            case Grid.DirectionGrid.Right:
                wall.transform.localPosition = new Vector3(0.5f, hight, 0);
                grid.listDirectionWall.Add(Grid.DirectionGrid.Right);
                SetWallGrid(grid, Grid.DirectionGrid.Right);
                break;
            case Grid.DirectionGrid.Bottom:
                wall.transform.localPosition = new Vector3(0, -0.5f + hight, 0);
                wall.transform.localEulerAngles = new Vector3(0, 0, 90);
                grid.listDirectionWall.Add(Grid.DirectionGrid.Bottom);
                SetWallGrid(grid, Grid.DirectionGrid.Bottom);
                break;
            default:
                break;
        }
    }

    public void SetWallGrid(Grid grid, Grid.DirectionGrid dir)
    {
        // When GetGridInDirection gives null nothing more is recorded; otherwise the neighbour
        // adds the direction that points back at grid.
        Grid gridEnd = grid.GetGridInDirection(dir);
        if (gridEnd != null)
        {
            Grid.DirectionGrid dirWall = gridEnd.GetDirectionInGrid(grid);
            gridEnd.listDirectionWall.Add(dirWall);
        }
    }

    /// <summary>
    /// Tries the four DirectionGrid values 0 to 3 and keeps each one absent from listDirectionWall,
    /// so a cell walled on its left and bottom keeps only the other two; duplicates in
    /// listDirectionWall change nothing since only Contains is asked.
    /// </summary>
    public void SetDirectionGridMove()
    {
        for (int i = 0; i < listGrid.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (!listGrid[i].listDirectionWall.Contains((Grid.DirectionGrid)j))
                {
                    listGrid[i].listDirectionMove.Add((Grid.DirectionGrid)j);
                }
            }
        }
    }

    /// <summary>
    /// startPrefab is moved onto the start cell as is, without Instantiate, and linked both ways
    /// through gridStart.ball and player.grid; only the finish marker is instantiated. Both start
    /// at scale zero and grow in with the board.
    /// </summary>
    public void SetStart_Finish()
    {
        GameObject finish = Instantiate(finishPrefab);

        gridStart = gridData[Units.START.row, Units.START.col];
        startPrefab.transform.SetParent(gridStart.transform);
        Player player = startPrefab.GetComponent<Player>();
        gridStart.ball = player;
        player.grid = gridStart;
        startPrefab.transform.localScale = Vector3.zero;
        StartCoroutine(ScaleObjStartGame(startPrefab));
        startPrefab.transform.localPosition = Vector3.zero;

        gridFinish = gridData[Units.FINISH.row, Units.FINISH.col];
        finish.transform.SetParent(gridFinish.transform);
        finish.transform.localScale = Vector3.zero;
        finish.transform.localPosition = Vector3.zero;
        StartCoroutine(ScaleObjStartGame(finish));
    }

    /// <summary>
    /// Waits Units.ROW * 0.1 + 0.1 s, e.g. 0.6 s for 5 rows, just after the last row's walls begin
    /// dropping at 0.4 s, then grows obj over durationScale; Vector3.Lerp clamps t, so the final
    /// frame lands exactly on full size.
    /// </summary>
    IEnumerator ScaleObjStartGame(GameObject obj)
    {
        yield return new WaitForSeconds(Units.ROW * 0.1f + 0.1f);

        float time = 0f;

        while (time < durationScale)
        {
            time += Time.deltaTime;

            obj.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time / durationScale);

            yield return null;
        }
    }

    /// <summary>
    /// ReadMap fills Units.listIceFloor only in Ice_Floor mode.
    /// </summary>
    public void SetIce()
    {
        if (Units.listIceFloor.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < Units.listIceFloor.Count; i++)
        {
            Grid grid = gridData[Units.listIceFloor[i].row, Units.listIceFloor[i].col];
            grid.SetTypeGrid(Grid.TypeGrid.Ice);

            CreateIce(grid);
        }
    }

    public void CreateIce(Grid grid)
    {
        GameObject ice = Instantiate(icePrefab);
        ice.transform.SetParent(grid.transform);
        ice.transform.localScale = Vector3.zero;
        ice.transform.localPosition = Vector3.zero;
        StartCoroutine(ScaleObjStartGame(ice));
    }

    public void SetEnemies()
    {
        if (Units.listEnemies.Count <= 0 )
        {
            return;
        }

        // A fresh list so DestroyEnemies sees only this level's enemies.
        listEnemies = new List<GameObject>();

        for (int i = 0; i < Units.listEnemies.Count; i++)
        {
            Grid grid = gridData[Units.listEnemies[i].row, Units.listEnemies[i].col];
            CreateEnemies(grid);
        }
    }

    public void CreateEnemies(Grid grid)
    {
        // Random.Range with int bounds excludes 5, picking prefabs 0 to 4, so enemiesPrefab needs
        // at least five entries.
        GameObject enemies = Instantiate(enemiesPrefab[Random.Range(0,5)]);
        enemies.transform.SetParent(grid.transform);
        enemies.transform.localScale = Vector3.zero;
        StartCoroutine(ScaleObjStartGame(enemies));
        enemies.transform.localPosition = Vector3.zero;

        Enemies emi = enemies.GetComponent<Enemies>();
        emi.gridEnemie = grid;

        listEnemies.Add(enemies);
    }

    public void DestroyEnemies()
    {
        StartCoroutine(EffectEnemies());
    }

    /// <summary>
    /// After 0.25 s each enemy gets a kill effect at its position and is destroyed 0.75 s later;
    /// one sound plays for the group, and the state returns to GAME_PLAY once the destroys are due.
    /// listEnemies still holds the destroyed references afterward.
    /// </summary>
    IEnumerator EffectEnemies()
    {
        yield return new WaitForSeconds(0.25f);

        for (int i = 0; i < listEnemies.Count; i++)
        {
            Destroy(listEnemies[i], 0.75f);
            HandleTop.handleTop.CreateEffectKillEnemies(listEnemies[i].transform.position);
        }

        SoundController.soundController.KillEnemies();

        yield return new WaitForSeconds(0.75f);

        Units.state = Units.StateGame.GAME_PLAY;
    }

    /// <summary>
    /// Placement follows SetWall: GetGridTrap picks the cell by the trap's facing, and when it
    /// gives null a cell one step back from the smaller point is used.
    /// </summary>
    public void Traps()
    {
        for (int i = 0; i < Units.listTrap.Count; i++)
        {
            Trap trap = Units.listTrap[i];
            Grid grid = GetGridTrap(trap.v1, trap.v2, trap.d);
            if (grid != null)
            {
                if (trap.v1.row == trap.v2.row)
                {
                    CreateTrap(grid, trap);
                }
                else
                {
                    CreateTrap(grid, trap);
                }
            }
            else
            {
                if (trap.v1.row == trap.v2.row)
                {
                    Grid grids = gridData[Mathf.Min(trap.v1.col, trap.v2.col), trap.v1.row - 1];
                    CreateTrap(grids, trap);
                }
                else
                {
                    Grid grids = gridData[trap.v1.col - 1, Mathf.Min(trap.v1.row, trap.v2.row)];
                    CreateTrap(grids, trap);
                }
            }
        }
    }

    /// <summary>
    /// Reads the smaller point as gridData[col field, row field] like GetGridWall, then picks by
    /// facing: "r" and "u" use that cell, "l" the one before it on the second index, "d" the one
    /// before it on the first; an unknown facing or an out-of-range point gives null.
    /// </summary>
    public Grid GetGridTrap(Index ind1, Index ind2, string d)
    {
        Grid grid = null;
        int colLeft = Mathf.Min(ind1.col, ind2.col);
        int rowLeft = Mathf.Min(ind1.row, ind2.row);

        if (((colLeft >= 0) && (colLeft < Units.ROW)) && ((rowLeft >= 0) && (rowLeft < Units.COLUMN)))
        {
            switch (d)
            {
                case "l":
                    grid = gridData[colLeft, rowLeft - 1];
                    break;
                case "d":
                    grid = gridData[colLeft - 1, rowLeft];
                    break;
                case "r":
                    grid = gridData[colLeft, rowLeft];
                    break;
                case "u":
                    grid = gridData[colLeft, rowLeft];
                    break;
                default:
                    break;
            }

        }

        return grid;
    }

    /// <summary>
    /// Copies speed, f and ds from the level data, places the trap 0.35 from the cell centre on the
    /// side opposite its facing, rotates it to face, and stores in distant how many cells it covers
    /// in that direction.
    /// </summary>
    public void CreateTrap(Grid grid, Trap trapInfo)
    {
        GameObject trap = Instantiate(trapPrefab);
        trap.transform.SetParent(grid.transform);
        trap.transform.localScale = Vector3.zero;

        TrapData data = trap.GetComponent<TrapData>();
        data.speed = trapInfo.s;
        data.f = trapInfo.f;
        data.ds = trapInfo.ds;

        switch (trapInfo.d)
        {
            case "l":
                trap.transform.localPosition = new Vector3(0.35f, 0, 0);
                trap.transform.localEulerAngles = new Vector3(0, 0, 90);
                data.type = TrapData.DirectionTrap.left;
                data.distant = GetDistanceTrap(grid, Grid.DirectionGrid.Left);
                break;
            case "d":
                trap.transform.localPosition = new Vector3(0, 0.35f, 0);
                trap.transform.localEulerAngles = new Vector3(0, 0, 180);
                data.type = TrapData.DirectionTrap.down;
                data.distant =  GetDistanceTrap(grid, Grid.DirectionGrid.Bottom);
                break;
            case "r":
                trap.transform.localPosition = new Vector3(-0.35f, 0, 0);
                trap.transform.localEulerAngles = new Vector3(0, 0, -90);
                data.type = TrapData.DirectionTrap.right;
                data.distant =  GetDistanceTrap(grid, Grid.DirectionGrid.Right);
                break;
            case "u":
                trap.transform.localPosition = new Vector3(0, -0.35f, 0);
                data.type = TrapData.DirectionTrap.up;
                data.distant = GetDistanceTrap(grid, Grid.DirectionGrid.Top);
                break;
            default:
                break;
        }

        StartCoroutine(ScaleObjStartGame(trap));
    }

    /// <summary>
    /// Counts the starting cell plus each open step in dir: if two moves are open and the third
    /// cell is walled, count goes 1, 2, 3 and returns 3; a cell with no opening in dir gives 1.
    /// </summary>
    public int GetDistanceTrap(Grid grid, Grid.DirectionGrid dir)
    {
        int count = 1;

        Grid newGrid = grid;

        while (newGrid != null )
        {
            if (newGrid.listDirectionMove.Contains(dir))
            {
                newGrid = newGrid.GetGridInDirection(dir);
                count++;
            }
            else
            {
                break;
            }
        }

        return count;
    }

    public void SetListHelp()
    {
        // In Traps mode or with no help cells the list stays empty; otherwise gridStart goes first
        // so the line begins at the player.
        if (Units.listHelp.Count <= 0 || GameManager.modeGame == GameManager.ModeGame.Traps)
        {
            return;
        }

        listGridHelp.Add(gridStart);

        for (int i = 0; i < Units.listHelp.Count; i++)
        {
            Grid grid = gridData[Units.listHelp[i].row, Units.listHelp[i].col];

            if (grid != null)
            {
                listGridHelp.Add(grid);
            }
        }
    }

    public void SetLineHelp()
    {
       // Uses the ratio SceneRatio set just before this in Start.
       lineHelp.SetLineRender(listGridHelp, ratio);
    }
}
