/*
 * Drives the game from typed commands. Start registers the scene builders and loads the home
 * scene. Run splits each line into words and chooses a command by the first word and the word
 * count together, so "tap" with one word and "tap" with two are different commands. Every input
 * ends by passing one frame's time to Engine.Step, so the game reacts before the next command is
 * read. The show command reads live components back out of the scene and prints the maze board as
 * ASCII or the circle game's shells as text. Scenes.maze, which the play command sets, decides
 * which of the two is printed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using BRIRARA_Lib;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the Unity host's part: registers the scenes, steps frames of 1/60 s, turns typed commands
/// into input and shows the screen as text.
/// </summary>
public static class Host
{
    /// <summary>
    /// The fixed step length, 1/60 s (about 0.0167 s). Every step below advances by exactly this
    /// much, and Wait divides by it.
    /// </summary>
    public const float frame = 1f / 60;

    public static void Start()
    {
        // Registration comes before the load, so the scene name passed to LoadSceneAsync already
        // has a builder. The step after the load runs one frame before the first command.
        Scenes.Register();
        SceneManager.LoadSceneAsync(GameManager.SCENE_HOME);
        Engine.Step(frame);
    }

    /// <summary>
    /// Runs one command; returns what it prints, or null.
    /// </summary>
    public static string Run(string line)
    {
        // Splitting on single spaces with RemoveEmptyEntries makes runs of spaces act as one
        // separator. A blank or all-space line gives no words, so Run returns null and prints
        // nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return null;
        // The key joins the verb and the word count: "swipe left" becomes "swipe 2". A known verb
        // with the wrong number of words falls through to the unknown-command message.
        switch (words[0] + " " + words.Length)
        {
            case "play 4":
                // Any second word other than "maze" selects the circle game. The third word must
                // name an enum member exactly, because Enum.Parse is case-sensitive here. The
                // fourth word must be an integer. Otherwise Enum.Parse or int.Parse throws out of
                // Run.
                Scenes.maze = words[1] == "maze";
                if (Scenes.maze)
                {
                    GameManager.modeGame = Enum.Parse<GameManager.ModeGame>(words[2]);
                    GameManager.NUMBER_LEVEL = int.Parse(words[3]);
                }
                else
                {
                    GameManager.modeGameCircle = Enum.Parse<GameManager.MODEGAME_CIRCLE>(words[2]);
                    Units.LEVEL = int.Parse(words[3]);
                }
                // The time scale is reset to 1 before loading, so a scale changed during an
                // earlier game does not carry into the new level.
                Time.timeScale = 1;
                SceneManager.LoadSceneAsync(GameManager.SCENE_GAMEPLAY);
                Engine.Step(frame);
                return null;
            case "swipe 2":
                Swipe(words[1]);
                return null;
            case "tap 1":
                // The one-word tap presses a fixed point, centred horizontally and 10% up from the
                // bottom. On a 1080x1920 screen that is (540, 192).
                Tap(new Vector2(Screen.width / 2f, Screen.height * 0.1f));
                return null;
            case "tap 2":
                // Only the first live object with exactly that name is used. Its world position is
                // projected through the main camera into screen pixels for the click.
                GameObject target = Engine.Live<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == words[1]);
                if (target == null)
                    return "no object " + words[1] + " is shown\n";
                Tap(Camera.main.WorldToScreenPoint(target.transform.position));
                return null;
            case "key 2":
                // Any key word other than "o" sends Escape.
                Engine.Key(words[1] == "o" ? KeyCode.O : KeyCode.Escape);
                Engine.Step(frame);
                return null;
            case "button 2":
                return Button(words[1]);
            case "wait 2":
                // InvariantCulture makes "0.5" parse the same way whatever the machine's locale
                // is.
                Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                return null;
            case "show 1":
                return Scenes.maze ? ShowMaze() : ShowCircle();
        }
        return "unknown command: " + line + "\n";
    }

    public static void Wait(float seconds)
    {
        // Only whole frames are stepped, because the count is seconds/frame rounded. "wait 0.5"
        // runs 30 steps. "wait 0.01" gives 0.6, which rounds to 1 step.
        for (int i = 0; i < Math.Round(seconds / frame); i++)
            Engine.Step(frame);
    }

    static void Tap(Vector2 screen)
    {
        // A click followed by one step, so the game handles the click in that frame.
        Engine.Click(screen);
        Engine.Step(frame);
    }

    /// <summary>
    /// A touch that begins in the middle of the board and ends a cell away, a frame later.
    /// </summary>
    static void Swipe(string direction)
    {
        Vector2 begin = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Anything other than left, right or up counts as down. Unity screen y grows upward, so up
        // is (0, 1).
        Vector2 step = direction switch
        {
            "left" => new Vector2(-1, 0),
            "right" => new Vector2(1, 0),
            "up" => new Vector2(0, 1),
            _ => new Vector2(0, -1),
        };
        // Converts one board cell into pixels. Screen height divided by the camera's visible world
        // height (twice orthographicSize) gives pixels per world unit, which is then multiplied by
        // mapHandle.ratio. For example, 1920 px over a size of 5 gives 192 px per unit, and a
        // ratio of 0.8 makes the swipe 153.6 px.
        float cell = Screen.height / (Camera.main.orthographicSize * 2) * GamePlayController.gamePlayController.mapHandle.ratio;
        // Began and Ended are sent on separate frames, so the game sees a touch that lasts one
        // frame and moves by one cell.
        Engine.Touch(begin, TouchPhase.Began);
        Engine.Step(frame);
        Engine.Touch(begin + step * cell, TouchPhase.Ended);
        Engine.Step(frame);
    }

    /// <summary>
    /// A UI button's click: the public method of that name on the scene's HandleTop or
    /// LineCreator, with its default arguments.
    /// </summary>
    static string Button(string method)
    {
        // HandleTop is tried before LineCreator, so a method name that both have goes to
        // HandleTop. When a component is not live, FirstOrDefault gives null and the ?. below
        // skips it.
        foreach (MonoBehaviour target in new MonoBehaviour[] { Engine.Live<HandleTop>().FirstOrDefault(), Engine.Live<LineCreator>().FirstOrDefault() })
        {
            MethodInfo m = target?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (m != null)
            {
                // Each argument is the parameter's declared default. ParameterInfo.DefaultValue
                // gives DBNull.Value when there is no default, so only methods whose parameters
                // all have defaults can be pressed this way.
                m.Invoke(target, m.GetParameters().Select(p => p.DefaultValue).ToArray());
                Engine.Step(frame);
                return null;
            }
        }
        return "no button " + method + "\n";
    }

    /// <summary>
    /// Prints each board row as two text lines: a wall line with "+--" or "+  " per column, then a
    /// cell line of wall bar, content letter and path mark. When the board, the top bar or the grid
    /// is not live yet, it prints the scene name instead.
    /// </summary>
    static string ShowMaze()
    {
        MapHandle map = Engine.Live<MapHandle>().FirstOrDefault();
        HandleTop top = Engine.Live<HandleTop>().FirstOrDefault();
        if (map == null || top == null || map.gridData == null)
            return "scene " + Engine.scene + "\n";
        StringBuilder s = new StringBuilder();
        Player ball = Engine.Live<Player>().FirstOrDefault();
        // A negative container scale mirrors the board on screen. In that case rows or columns are
        // read in reverse and wall sides are swapped, so the text matches the screen.
        bool flipX = map.tfContainer.localScale.x < 0, flipY = map.tfContainer.localScale.y < 0;
        Grid[] lineCells = ball == null ? new Grid[0] : ball.listGridDir.ToArray();
        // The hint line's points are world positions, and each one is snapped to its nearest grid
        // cell.
        Grid[] helpCells = map.lineHelp.gameObject.activeSelf
            ? Enumerable.Range(0, map.lineHelp.lineRender.positionCount).Select(i => Nearest(map, map.lineHelp.lineRender.GetPosition(i))).ToArray()
            : new Grid[0];
        // A trap is counted on the grid cell that is its parent transform.
        Grid[] traps = Engine.Live<TrapData>().Select(t => t.transform.parent.GetComponent<Grid>()).ToArray();
        Grid[] bullets = Engine.Live<Bullet>().Select(b => Nearest(map, b.transform.position)).ToArray();

        // r runs one row past the bottom, to -1. That extra pass reuses row 0 through Math.Max,
        // draws only its bottom walls to close the frame, and prints no cell line.
        for (int r = Units.ROW - 1; r >= -1; r--)
        {
            StringBuilder walls = new StringBuilder(), cells = new StringBuilder();
            for (int c = 0; c < Units.COLUMN; c++)
            {
                // For example, with 8 rows and flipY set, screen row r = 7 reads gridData[0, ...].
                Grid g = map.gridData[flipY ? Units.ROW - 1 - Math.Max(r, 0) : Math.Max(r, 0), flipX ? Units.COLUMN - 1 - c : c];
                bool top_ = r < 0 ? Wall(g, Grid.DirectionGrid.Bottom, flipY) : Wall(g, Grid.DirectionGrid.Top, flipY);
                walls.Append(top_ ? "+--" : "+  ");
                if (r < 0)
                    continue;
                // The first match wins: a ball on a trap cell shows B, and an enemy on a bullet's
                // cell shows E. The ball shows only when the cell's ball reference and the
                // player's grid agree.
                char what = g.ball != null && ball != null && ball.grid == g ? 'B'
                    : map.listEnemies != null && map.listEnemies.Any(e => e != null && e.transform.parent == g.transform) ? 'E'
                    : bullets.Contains(g) ? '*'
                    : traps.Contains(g) ? 'T'
                    : g == map.gridFinish ? 'F'
                    : g.type == Grid.TypeGrid.Ice ? '~' : ' ';
                // The ball's drawn path (o) takes precedence over the hint line (:).
                char line = lineCells.Contains(g) ? 'o' : helpCells.Contains(g) ? ':' : ' ';
                cells.Append(Wall(g, Grid.DirectionGrid.Left, flipX) ? '|' : ' ').Append(what).Append(line);
                // Each cell draws only its left wall, so the last column also adds the right edge.
                if (c == Units.COLUMN - 1)
                    cells.Append(Wall(g, Grid.DirectionGrid.Right, flipX) ? '|' : ' ');
            }
            s.AppendLine(walls.Append('+').ToString());
            if (r >= 0)
                s.AppendLine(cells.ToString());
        }
        s.AppendLine("Level: " + top.txtLevel.text + (top.objTime.activeSelf ? "   Time: " + top.txtTime.text : ""));
        string[] popups = { "PopupPause", "PopupRetry", "PopupWin", "PopupLose", "PopupHint" };
        // A popup counts as shown when any live object has exactly its name.
        string popup = string.Join(", ", popups.Where(p => Engine.Live<Transform>().Any(t => t.gameObject.name == p)));
        s.AppendLine("Popup: " + (popup == "" ? "none" : popup));
        if (top.rtHint.activeInHierarchy)
            s.AppendLine("Hint: " + top.txtDescriptionHint.text + (top.objNoVideo.activeSelf ? " (no video)" : "") + (top.notEnoughtCoin.activeSelf ? " - not enough coins" : ""));
        // Sound is reported as on when the button shows the first of its two sprites.
        s.AppendLine("Coins: " + PlayerPrefs.GetInt("Coins") + "   Sound: " + (top.imgSound.sprite == top.sSound[0] ? "on" : "off") + "   State: " + Units.state);
        if (brirara_Lib.hand.activeSelf)
            s.AppendLine("Hand: " + (Vector2)brirara_Lib.hand.transform.position);
        return s.ToString();
    }

    /// <summary>
    /// Adding 2 mod 4 picks the opposite side in the order Left, Top, Right, Bottom that Scenes
    /// lists: Top (1) becomes Bottom (3), and Left (0) becomes Right (2).
    /// </summary>
    static bool Wall(Grid g, Grid.DirectionGrid dir, bool flip) =>
        g.listDirectionWall.Contains(flip ? (Grid.DirectionGrid)(((int)dir + 2) % 4) : dir);

    /// <summary>
    /// A linear search over every cell by world distance, using x and y only. First throws when
    /// listGrid is empty.
    /// </summary>
    static Grid Nearest(MapHandle map, Vector3 position) =>
        map.listGrid.OrderBy(g => Vector2.Distance(g.transform.position, position)).First();

    /// <summary>
    /// Lists each shell of the circle game with its segments, rotation and scale, and names what
    /// faces straight down, the side where Scenes puts the ball's start. It prints the scene name
    /// when no LineCreator is live.
    /// </summary>
    static string ShowCircle()
    {
        LineCreator lc = Engine.Live<LineCreator>().FirstOrDefault();
        if (lc == null)
            return "scene " + Engine.scene + "\n";
        StringBuilder s = new StringBuilder();
        s.AppendLine("Level: " + lc.txtLevel.text.Trim());
        // What the screen shows: every shell under the container, with its segments in order.
        for (int i = 0; i < lc.tfContainer.childCount; i++)
        {
            Transform shell = lc.tfContainer.GetChild(i);
            ShellObject shellObject = shell.GetComponent<ShellObject>();
            // ShellObject's list is preferred, with a null entry printed as "-". Without that
            // component, the names of the child objects are used.
            string[] segments = shellObject != null
                ? shellObject.listShell.Select(g => g == null ? "-" : g.name).ToArray()
                : Enumerable.Range(0, shell.childCount).Select(k => shell.GetChild(k).gameObject.name).ToArray();
            float angle = shell.transform.eulerAngles.z;
            // Each segment spans (360 - 5n) / n degrees, then a 5 degree gap.
            float span = 360f / segments.Length;
            // The bottom of the screen is 270 degrees. Subtracting the shell's rotation gives that
            // direction in the shell's own frame. The double modulo wraps the result into 0..360,
            // because C# % keeps a negative sign.
            float local = ((270 - angle) % 360 + 360) % 360;
            // For example, with 4 segments the span is 90. An angle of 100 gives local 170 and
            // index 1, and the remainder is 80.
            int index = (int)(local / span);
            // The remainder is compared with span minus 5, the 5-degree gap. A remainder of 80 is
            // not over 85, so segment 1 is at the bottom; a remainder of 87 would print "gap".
            string bottom = local - index * span > span - 5 ? "gap" : segments[index];
            s.AppendLine("Shell " + (i + 1) + ": " + string.Join(" ", segments) + "   angle " + angle.ToString("0") + "   scale " + shell.transform.localScale.x.ToString("0.00") + "   at the bottom: " + bottom);
        }
        foreach (PlayerCircle ball in Engine.Live<PlayerCircle>())
            s.AppendLine("Ball at " + (Vector2)ball.transform.position);
        if (lc.txtExpansion.gameObject.activeSelf)
            s.AppendLine("Counter: " + lc.txtExpansion.text);
        if (lc.objHelp.activeSelf)
            s.AppendLine("Help: " + lc.txtRow_2.text + " / " + lc.txtRow_3.text);
        // Each visible panel adds its word and a trailing space. Trim removes the last space, and
        // an empty result prints "none".
        string shown = (lc.imgtop.gameObject.activeSelf ? "pause " : "") + (lc.rtGameOver.gameObject.activeSelf ? "game over " : "")
            + (lc.rtRate.gameObject.activeSelf ? "rate " : "") + (lc.objNext.activeSelf ? "Next " : "");
        s.AppendLine("Shown: " + (shown == "" ? "none" : shown.Trim()) + "   Sound: " + (lc.imgSound.sprite == lc.sSound[0] ? "on" : "off") + "   State: " + Units.state);
        return s.ToString();
    }
}
