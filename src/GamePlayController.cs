/*
 * Drives the player's ball through the maze. GetDirection turns a swipe angle into dirMove and
 * hands it to MoveBall, which steps one cell. Each tween's completion chains into MoveNext or
 * MoveNextIce, and these keep sliding the ball until it must stop or reaches mapHandle.gridFinish.
 * The static Units.state is shared with other scripts: StartGame switches it to GAME_PLAY, the
 * slide coroutines wait for that state, and in Time_Trial mode the StartModeTime countdown also
 * pauses on it and can set GAME_LOSE. HelpGame filters input during the scripted tutorial.
 */
using UnityEngine;
using System.Collections;
using System;
using BRIRARA_Lib;
using UnityEngine.SceneManagement;

public class GamePlayController : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake so other scripts can reach this controller; it refers to the
    /// most recently awakened instance.
    /// </summary>
    public static GamePlayController gamePlayController;
    public Grid.DirectionGrid dirMove;
    public Player ball;
    public MapHandle mapHandle;
    /// <summary>
    /// The cell the ball just left; each step sets it before ball.grid is replaced.
    /// </summary>
    public Grid gridNearest;
    public int timeTrial;
    public bool stopTime;
    /// <summary>
    /// Handle of the StartModeTime coroutine; Start assigns it only in Time_Trial mode, and
    /// StopTime passes it to StopCoroutine.
    /// </summary>
    public Coroutine coroutine;
    /// <summary>
    /// Set to true in MoveBall once a move is accepted.
    /// </summary>
    public bool isProgress;

    public GameObject effectPlayer;
    /// <summary>
    /// Tutorial progress read by HelpGame; it runs from 0 to 8 as each scripted swipe is accepted.
    /// </summary>
    public int step;
    public float timeMove = 0.1f;
    void Awake()
    {
        gamePlayController = this;
    }
    // Use this for initialization
    void Start()
    {
        LoadingHandle.loadingHandle.SetActiveLoading();
        StartCoroutine(StartGame());
        if (GameManager.modeGame == GameManager.ModeGame.Time_Trial)
            coroutine = StartCoroutine(StartModeTime());
        // The trail width scales with the map, so a ratio of 2 gives a width of 0.25.
        ball.lineRender.startWidth = 0.125f * mapHandle.ratio;
    }

    public void StopTime()
    {
        // The flag is set as well as the coroutine being stopped; StartModeTime checks it inside
        // its loop and before it shows the lose popup.
        stopTime = true;
        StopCoroutine(coroutine);
    }

    /// <summary>
    /// Holds GAME_START for ROW * 0.1 + 0.1 seconds, so 8 rows give 0.9 s, before GAME_PLAY lets
    /// the move coroutines and the countdown run.
    /// </summary>
    IEnumerator StartGame()
    {
        Units.state = Units.StateGame.GAME_START;
        yield return new WaitForSeconds(Units.ROW * 0.1f + 0.1f);
        Units.state = Units.StateGame.GAME_PLAY;
    }
    /// <summary>
    /// Counts timeTrial down once per second, and only while the state is GAME_PLAY; in any other
    /// state the tick is skipped, so the timer pauses. The loop ends early on GAME_WIN or when
    /// stopTime is set. A level time of 0 skips the loop entirely and goes straight to the lose
    /// branch.
    /// </summary>
    public IEnumerator StartModeTime()
    {
        timeTrial = GetTime(GameManager.NUMBER_LEVEL);
        HandleTop.handleTop.UpdateTime(timeTrial);
        while (timeTrial > 0)
        {
            yield return new WaitForSeconds(1);
            if (Units.state != Units.StateGame.GAME_PLAY)
            {
                if (Units.state == Units.StateGame.GAME_WIN)
                {
                    break;
                }
                yield return null;
            }
            else
            {
                if (stopTime)
                {
                    break;
                }
                timeTrial--;
                HandleTop.handleTop.UpdateTime(timeTrial);
                // In the last five seconds the display gets the warning effect and a different
                // tick sound.
                if (timeTrial <= 5)
                {
                    HandleTop.handleTop.EffectTime(timeTrial);
                    SoundController.soundController.TimeCountEnd();
                }
                else
                    SoundController.soundController.TimeCount();

            }
        }
        // GAME_LOSE is set first, then the 0.25 s wait lets a win that lands in that interval
        // cancel the lose popup, because both the state and stopTime are checked again.
        if (Units.state != Units.StateGame.GAME_WIN)
        {
            Units.state = Units.StateGame.GAME_LOSE;
            yield return new WaitForSeconds(0.25f);
            if (Units.state != Units.StateGame.GAME_WIN && !stopTime)
            {
                SoundController.soundController.TimeGameOver();
                HandleTop.handleTop.ShowLose();
            }
        }
    }

    /// <summary>
    /// Maps the level number to seconds in bands; level 30 falls in 21 to 45 and gets 20. A
    /// negative level matches no band and returns 0.
    /// </summary>
    int GetTime(int level)
    {
        int time = 0;
        if (level >= 0 && level <= 5)
            time = 12;
        else if (level >= 6 && level <= 20)
            time = 15;
        else if (level >= 21 && level <= 45)
            time = 20;
        else if (level >= 46 && level <= 75)
            time = 25;
        else if (level >= 76)
            time = 30;
        return time;
    }

    /// <summary>
    /// The angle is in degrees and split into four quadrants: (-45, 45] is right, (45, 135] is up,
    /// above 135 or at most -135 is left, and (-135, -45] is down. A negative scale on tfContainer
    /// mirrors that axis, so at 90 degrees with scale.y of -1 the ball goes Bottom.
    /// </summary>
    public void GetDirection(float angle)
    {
        if (angle > -45f && angle <= 45f)
        {
            if (mapHandle.tfContainer.localScale.x > 0)
            {
                dirMove = Grid.DirectionGrid.Right;
            }
            else
            {
                dirMove = Grid.DirectionGrid.Left;
            }

        }
        else if (angle > 45f && angle <= 135f)
        {
            if (mapHandle.tfContainer.localScale.y > 0)
            {
                dirMove = Grid.DirectionGrid.Top;
            }
            else
            {
                dirMove = Grid.DirectionGrid.Bottom;
            }
        }
        else if (angle > 135f || angle <= -135f)
        {
            if (mapHandle.tfContainer.localScale.x > 0)
            {
                dirMove = Grid.DirectionGrid.Left;
            }
            else
            {
                dirMove = Grid.DirectionGrid.Right;
            }
        }
        else if (angle > -135f && angle <= -45f)
        {
            if (mapHandle.tfContainer.localScale.y > 0)
            {
                dirMove = Grid.DirectionGrid.Bottom;
            }
            else
            {
                dirMove = Grid.DirectionGrid.Top;
            }
        }

        // While the tutorial flag is 1, only the swipe HelpGame expects goes through; any other
        // swipe is dropped without moving the ball.
        if (PlayerPrefs.GetInt("HELPGAME") == 1)
        {
            if (!HelpGame(dirMove))
            {
                return;
            }
        }
        MoveBall();
    }

    /// <summary>
    /// Does nothing unless the current cell allows dirMove. The order of steps matters: gridNearest
    /// and the trail line are taken from the old cell before ball.grid is replaced, and the new
    /// cell and the ball are linked before the tween starts. The tween moves the ball to local
    /// zero, the centre of its new parent cell. On completion it shows the win popup at the finish
    /// cell; otherwise it continues with MoveNextIce on ice or MoveNext on a normal cell.
    /// </summary>
    public void MoveBall()
    {
        if (CheckMove(ball.grid))
        {
            isProgress = true;
            ball.SetEnableDir();
            Grid grid = ball.grid.GetGridInDirection(dirMove);
            ball.transform.SetParent(grid.transform);
            gridNearest = ball.grid;
            ball.SetPositionLine(grid);

            grid.ball = ball;
            ball.grid = grid;

            LeanTween.moveLocal(ball.gameObject, Vector3.zero, timeMove).
            setOnComplete(() => {
                if (grid == mapHandle.gridFinish)
                {
                    HandleTop.handleTop.ShowPopupWin();
                }
                else
                {
                    if (grid.type == Grid.TypeGrid.Ice)
                        StartCoroutine(MoveNextIce());
                    else
                        StartCoroutine(MoveNext());
                }
            });
        }
    }

    public bool CheckMove(Grid gridStart)
    {
        if (gridStart.listDirectionMove.Contains(dirMove)) return true;
        return false;
    }

    /// <summary>
    /// Slides the ball through corridor cells. One, three or four exits stop it with a wall sound
    /// and re-enable input, so it halts at dead ends and junctions. With exactly two exits it
    /// either carries straight on or turns the corner.
    /// </summary>
    public IEnumerator MoveNext()
    {
        while (Units.state != Units.StateGame.GAME_PLAY)
        {
            yield return null;
        }
        switch (ball.grid.listDirectionMove.Count)
        {
            case 1:
            case 3:
            case 4:
                {
                    SoundController.soundController.WallCollider();
                    ball.SetActiveDir();
                    break;
                }
            case 2:
                {
                    if (ball.grid.listDirectionMove.Contains(dirMove))
                    {
                        Grid grid = ball.grid.GetGridInDirection(dirMove);
                        ball.transform.SetParent(grid.transform);
                        gridNearest = ball.grid;
                        ball.SetPositionLine(grid);

                        grid.ball = ball;
                        ball.grid = grid;

                        LeanTween.moveLocal(ball.gameObject, Vector3.zero, timeMove).
                        setOnComplete(() => {
                            if (grid == mapHandle.gridFinish)
                            {
                                HandleTop.handleTop.ShowPopupWin();
                            }
                            else
                            {
                                if (grid.type == Grid.TypeGrid.Ice)
                                    StartCoroutine(MoveNextIce());
                                else
                                    StartCoroutine(MoveNext());
                            }
                        });
                    }
                    else
                    {
                        // The ball came from one of the two exits, so the other one is the way
                        // out. CheckSymmetry is true when listDirectionMove[0] lies on dirMove's
                        // axis, which makes it the way back, so index 1 is taken. For example,
                        // moving Right into [Left, Top] is symmetric and turns Top, while [Bottom,
                        // Left] is not and turns Bottom.
                        if (!ball.grid.CheckSymmetry(dirMove))
                        {
                            SoundController.soundController.WallCollider();
                            Grid grid = ball.grid.GetGridInDirection(ball.grid.listDirectionMove[0]);
                            dirMove = ball.grid.listDirectionMove[0];
                            ball.transform.SetParent(grid.transform);
                            gridNearest = ball.grid;
                            ball.SetPositionLine(grid);

                            grid.ball = ball;
                            ball.grid = grid;

                            LeanTween.moveLocal(ball.gameObject, Vector3.zero, timeMove).
                            setOnComplete(() => {
                                if (grid == mapHandle.gridFinish)
                                {
                                    HandleTop.handleTop.ShowPopupWin();
                                }
                                else
                                {
                                    if (grid.type == Grid.TypeGrid.Ice)
                                        StartCoroutine(MoveNextIce());
                                    else
                                        StartCoroutine(MoveNext());
                                }
                            });
                        }
                        else
                        {
                            SoundController.soundController.WallCollider();
                            Grid grid = ball.grid.GetGridInDirection(ball.grid.listDirectionMove[1]);
                            dirMove = ball.grid.listDirectionMove[1];
                            ball.transform.SetParent(grid.transform);
                            gridNearest = ball.grid;
                            ball.SetPositionLine(grid);

                            grid.ball = ball;
                            ball.grid = grid;

                            LeanTween.moveLocal(ball.gameObject, Vector3.zero, timeMove).
                            setOnComplete(() => {
                                if (grid == mapHandle.gridFinish)
                                {
                                    HandleTop.handleTop.ShowPopupWin();
                                }
                                else
                                {
                                    if (grid.type == Grid.TypeGrid.Ice)
                                        StartCoroutine(MoveNextIce());
                                    else
                                        StartCoroutine(MoveNext());
                                }
                            });
                        }
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// On ice the ball keeps going in dirMove whenever the cell has that exit, whatever its exit
    /// count, and it never turns corners. It stops with the wall sound and input re-enabled once
    /// dirMove is blocked or the cell has a single exit.
    /// </summary>
    public IEnumerator MoveNextIce()
    {
        while (Units.state != Units.StateGame.GAME_PLAY)
        {
            yield return null;
        }
        switch (ball.grid.listDirectionMove.Count)
        {
            case 1:  // Co 1 hướng di chuyển
                {
                    SoundController.soundController.WallCollider();
                    ball.SetActiveDir();
                    break;
                }
            case 2:
            case 3:
            case 4:
                {
                    
                    if (ball.grid.listDirectionMove.Contains(dirMove))
                    {
                        Grid grid = ball.grid.GetGridInDirection(dirMove);
                        ball.transform.SetParent(grid.transform);
                        gridNearest = ball.grid;
                        ball.SetPositionLine(grid);


                        grid.ball = ball;
                        ball.grid = grid;

                        LeanTween.moveLocal(ball.gameObject, Vector3.zero, timeMove).
                        setOnComplete(() => {
                            if (grid == mapHandle.gridFinish)
                            {
                                HandleTop.handleTop.ShowPopupWin();
                            }
                            else
                            {                                
                                if (grid.type == Grid.TypeGrid.Ice)
                                    StartCoroutine(MoveNextIce());
                                else
                                    StartCoroutine(MoveNext());
                            }
                        });
                    }
                    else
                    {
                        SoundController.soundController.WallCollider();
                        ball.SetActiveDir();
                    }
                    break;
                }
        }
    }
    public void CreateEffectPlayer(Vector3 position)
    {
        // The effect is sized to the map, 1.25 times mapHandle.ratio, and destroyed after 1.5
        // seconds.
        GameObject obj=Instantiate(effectPlayer, position, Quaternion.identity);
        obj.transform.localScale = Vector3.one * mapHandle.ratio * 1.25f;
        Destroy(obj, 1.5f);
    }

    /// <summary>
    /// Accepts only the scripted swipe sequence Bottom, Right, Bottom, Bottom, Right, Top, Right,
    /// Bottom. A wrong direction returns false and leaves step unchanged, so the player must retry
    /// the same step. From step 8 onward every call returns false.
    /// </summary>
    public bool HelpGame(Grid.DirectionGrid dir)
    {
        if (step == 0)
        {

            if (dir == Grid.DirectionGrid.Bottom)
            {
                brirara_Lib.SetActiveHandle(false);
                step += 1;
                return true;
            }
        }
        else if (step == 1)
        {

            if (dir == Grid.DirectionGrid.Right)
            {
                brirara_Lib.SetActiveHandle(false);
                step += 1;
                return true;
            }
        }
        else if(step == 2)
        {
            if(dir == Grid.DirectionGrid.Bottom)
            {
                brirara_Lib.SetActiveHandle(false);
                step += 1;
                return true;
            }
        }
        else if (step == 3)
        {
            if (dir == Grid.DirectionGrid.Bottom)
            {
                brirara_Lib.SetActiveHandle(false);
                step += 1;
                return true;
            }
        }
        else if (step == 4)
        {
            if (dir == Grid.DirectionGrid.Right)
            {
                brirara_Lib.SetActiveHandle(false);
                step += 1;
                return true;
            }
        }
        else if (step == 5)
        {
            if (dir == Grid.DirectionGrid.Top)
            {
                brirara_Lib.SetActiveHandle(false);
                step += 1;
                return true;
            }
        }
        else if (step == 6)
        {
            if (dir == Grid.DirectionGrid.Right)
            {
                brirara_Lib.SetActiveHandle(false);
                step += 1;
                return true;
            }
        }
        else if (step == 7)
        {
            if (dir == Grid.DirectionGrid.Bottom)
            {
                brirara_Lib.SetActiveHandle(false);
                // Clearing HELPGAME here turns the tutorial off, so later calls to GetDirection
                // skip HelpGame.
                PlayerPrefs.SetInt("HELPGAME", 0);
                step += 1;
                return true;
            }
        }
        return false;
    }
}
