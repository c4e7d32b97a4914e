/*
 * Drives the player piece: shows arrows for the moves its cell allows, draws the trail of visited
 * cells with a LineRenderer, and dies on touching an enemy. listGridDir mirrors the line's points,
 * one per cell, starting from the cell MapHandle put in grid. SetPositionLine either appends a
 * cell or, when the new cell is the one before the last, rolls the trail back by one. In Ice_Floor
 * mode it swaps sprites and tints the trail, and when the help flag is set it animates a hand
 * toward the next scripted move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Visited cells in order; its count is kept equal to lineRender.positionCount.
    /// </summary>
    public List<Grid> listGridDir = new List<Grid>();

    public SpriteRenderer render;
    public SpriteRenderer dirLeft;
    public SpriteRenderer dirTop;
    public SpriteRenderer dirRight;
    public SpriteRenderer dirBottom;

    public Sprite[] playerSprite;

    public Grid grid;

    /// <summary>
    /// Arrow objects indexed by DirectionGrid value, so their order must match that enum.
    /// </summary>
    public GameObject[] listDir;

    public LineRenderer lineRender;

    void Start()
    {
        lineRender = lineRender.GetComponent<LineRenderer>();
        lineRender.GetComponent<Renderer>().sortingLayerName = "Default";
        lineRender.GetComponent<Renderer>().sortingOrder = 4;

        // The trail starts as a single point on the start cell.
        listGridDir.Add(grid);
        lineRender.positionCount = listGridDir.Count;
        lineRender.SetPosition(listGridDir.Count - 1, grid.transform.position);

        StartCoroutine(SetDirPlayStart());

        SetColorPlayer();
    }

    public void SetColorPlayer()
    {
        // Other modes keep the sprites and colours set in the Inspector.
        if (GameManager.modeGame == GameManager.ModeGame.Ice_Floor)
        {
            render.sprite = playerSprite[0];
            dirLeft.sprite = playerSprite[1];
            dirTop.sprite = playerSprite[1];
            dirRight.sprite = playerSprite[1];
            dirBottom.sprite = playerSprite[1];
            lineRender.startColor = new Color32(1, 168, 243, 255);
            lineRender.endColor = new Color32(1, 168, 243, 255);
        }
    }

    /// <summary>
    /// Drops the trail back to the single current cell.
    /// </summary>
    public void ResetLineRender()
    {
        listGridDir.Clear();
        listGridDir.Add(grid);
        lineRender.positionCount = listGridDir.Count;
        lineRender.SetPosition(listGridDir.Count - 1, grid.transform.position);
    }

    IEnumerator SetDirPlayStart()
    {
        // Same delay as MapHandle.ScaleObjStartGame, so arrows show as the pieces begin growing
        // in.
        yield return new WaitForSeconds(Units.ROW * 0.1f + 0.1f);
        SetActiveDir();
    }

    /// <summary>
    /// Clears isProgress and shows one arrow per open direction of the current cell; the hand hint
    /// appears only when PlayerPrefs HELPGAME is 1.
    /// </summary>
    public void SetActiveDir()
    {
        GamePlayController.gamePlayController.isProgress = false;
        for (int i = 0; i < grid.listDirectionMove.Count; i++)
        {
            listDir[(int)grid.listDirectionMove[i]].SetActive(true);
        }

        if (PlayerPrefs.GetInt("HELPGAME") == 1)
        {
            HandleHandHelp();
        }
    }

    public void SetEnableDir()
    {
        // Arrows stay as they are once the game has left GAME_PLAY.
        if (Units.state != Units.StateGame.GAME_PLAY)
        {
            return;
        }

        listDir[0].SetActive(false);
        listDir[1].SetActive(false);
        listDir[2].SetActive(false);
        listDir[3].SetActive(false);
    }

    /// <summary>
    /// With two or more points, moving onto the second-to-last cell undoes a step: the last point
    /// slides back and is removed; any other cell is appended and its point slides in. With one
    /// point every move appends. E.g. trail A, B, C: moving to B leaves A, B; moving to D gives A,
    /// B, C, D.
    /// </summary>
    public void SetPositionLine(Grid _grid = null)
    {
        if (listGridDir.Count >= 2)
        {
            if (_grid != listGridDir[listGridDir.Count - 2])
            {
                listGridDir.Add(_grid);
                lineRender.positionCount = listGridDir.Count;
                StartCoroutine(DrawLine_Next(listGridDir[listGridDir.Count - 2], _grid));
            }
            else
            {
                StartCoroutine(DrawLine_Previous(listGridDir[listGridDir.Count - 1], _grid));
            }
        }
        else
        {
            listGridDir.Add(_grid);
            lineRender.positionCount = listGridDir.Count;
            StartCoroutine(DrawLine_Next(listGridDir[0], _grid));
        }


    }

    /// <summary>
    /// Slides the newest point from gridStart to gridEnd over 0.1 s, reading the last index afresh
    /// each frame.
    /// </summary>
    IEnumerator DrawLine_Next(Grid gridStart, Grid gridEnd)
    {
        float time = 0f;
        float duration = 0.1f;
        while (time < duration)
        {
            time += Time.deltaTime;

            Vector3 pos = Vector3.Lerp(gridStart.transform.position, gridEnd.transform.position, time / duration);
            
            lineRender.SetPosition(listGridDir.Count - 1, pos);
            
            yield return null;
        }
    }
    /// <summary>
    /// Lerps on a 0.1 s scale but stops at 0.082 s, so the point travels about 82% of the way back
    /// before it and its cell are removed from the trail.
    /// </summary>
    IEnumerator DrawLine_Previous(Grid gridStart, Grid gridEnd)
    {
        float time = 0f;
        float duration = 0.1f - 0.018f;
        while (time < duration)
        {
            time += Time.deltaTime;

            Vector3 pos = Vector3.Lerp(gridStart.transform.position, gridEnd.transform.position, time / 0.1f);

            lineRender.SetPosition(listGridDir.Count - 1, pos);

            yield return null;
        }

        listGridDir.RemoveAt(listGridDir.Count - 1);
        lineRender.positionCount = listGridDir.Count;
    }

    /// <summary>
    /// The lose screen is scheduled through LeanTween, so it still appears 1.25 s later after this
    /// object is destroyed.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Enemies")
        {
            SoundController.soundController.SoundPlayer();
            GamePlayController.gamePlayController.CreateEffectPlayer(this.gameObject.transform.position);
            Destroy(this.gameObject);
            Units.state = Units.StateGame.GAME_LOSE;


            LeanTween.delayedCall(1.25f, () =>
            {
                HandleTop.handleTop.ShowLose();
            });
        }
    }

    /// <summary>
    /// Resets the shared hand to the world origin, then loops it one unit toward dir every second
    /// without end.
    /// </summary>
    public void SetDirectionHand(Grid.DirectionGrid dir)
    {
        BRIRARA_Lib.brirara_Lib.hand.transform.position = Vector3.zero;
        BRIRARA_Lib.brirara_Lib.SetActiveHandle(true);

        switch (dir)
        {
            case Grid.DirectionGrid.Left:

                LeanTween.move(BRIRARA_Lib.brirara_Lib.hand, new Vector3(-1, 0, 0), 1f).setLoopClamp().setRepeat(-1);

                break;
            case Grid.DirectionGrid.Top:

                LeanTween.move(BRIRARA_Lib.brirara_Lib.hand, new Vector3(0, 1, 0), 1f).setLoopClamp().setRepeat(-1);

                break;
            case Grid.DirectionGrid.Right:

                LeanTween.move(BRIRARA_Lib.brirara_Lib.hand, new Vector3(1, 0, 0), 1f).setLoopClamp().setRepeat(-1);

                break;
            case Grid.DirectionGrid.Bottom:

                LeanTween.move(BRIRARA_Lib.brirara_Lib.hand, new Vector3(0, -1, 0), 1f).setLoopClamp().setRepeat(-1);

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Scripted hint for steps 0 to 7 of GamePlayController; other steps show no hand.
    /// </summary>
    public void HandleHandHelp()
    {
        if (GamePlayController.gamePlayController.step == 0)
        {
            SetDirectionHand(Grid.DirectionGrid.Bottom);
        }
        else if (GamePlayController.gamePlayController.step == 1)
        {
            SetDirectionHand(Grid.DirectionGrid.Right);
        }
        else if (GamePlayController.gamePlayController.step == 2)
        {
            SetDirectionHand(Grid.DirectionGrid.Bottom);
        }
        else if (GamePlayController.gamePlayController.step == 3)
        {
            SetDirectionHand(Grid.DirectionGrid.Bottom);
        }
        else if (GamePlayController.gamePlayController.step == 4)
        {
            SetDirectionHand(Grid.DirectionGrid.Right);
        }
        else if (GamePlayController.gamePlayController.step == 5)
        {
            SetDirectionHand(Grid.DirectionGrid.Top);
        }
        else if (GamePlayController.gamePlayController.step == 6)
        {
            SetDirectionHand(Grid.DirectionGrid.Right);
        }
        else if (GamePlayController.gamePlayController.step == 7)
        {
            SetDirectionHand(Grid.DirectionGrid.Bottom);
        }
    }

}
