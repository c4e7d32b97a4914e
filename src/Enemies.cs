/*
 * Moves an enemy through the maze one cell at a time while it flips between two sprites. After a
 * one-second delay, Move waits until Units.state reaches GAME_PLAY. Each step reparents the enemy
 * to the next Grid and tweens it to that cell's centre, and Move starts again when the tween
 * completes. In a two-exit corridor it keeps its heading; at a dead end or a junction it picks a
 * random open exit.
 */
using UnityEngine;
using System.Collections;
using System;

public class Enemies : MonoBehaviour
{
    public Grid gridEnemie;
    public Grid.DirectionGrid direction;
    public float timeMove = 0.1f;
    public bool isMove;

    public SpriteRenderer render;
    /// <summary>
    /// AnimationEnemies reads indices 0 and 1, so this array needs at least two sprites.
    /// </summary>
    public Sprite[] sAnim;
    public float timeAnime;

    void Start()
    {
        StartCoroutine(AnimationEnemies());

        StartCoroutine(StartMove());
    }

    IEnumerator StartMove()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(Move());
    }

    IEnumerator AnimationEnemies()
    {
        while(true)
        {
            render.sprite = sAnim[1];
            yield return new WaitForSeconds(timeAnime);
            render.sprite = sAnim[0];
            yield return new WaitForSeconds(timeAnime);
        }
    }

    IEnumerator Move()
    {
        while (Units.state != Units.StateGame.GAME_PLAY)
        {
            yield return null;
        }
        // When isMove is false there is no heading yet, so a random exit is picked from
        // listDirectionMove; with exits [Left, Top], Random.Range(0, 2) gives index 0 or 1.
        if (!isMove)
        {
            isMove = true;
            int a = UnityEngine.Random.Range(0, gridEnemie.listDirectionMove.Count);
            direction = gridEnemie.listDirectionMove[a];
            Grid grid = gridEnemie.GetGridInDirection(direction);
            gridEnemie = grid;
            transform.SetParent(grid.transform);
            LeanTween.moveLocal(this.gameObject, Vector3.zero, timeMove).
            setOnComplete(() => {
                StartCoroutine(Move());
            });
        }
        else
        {
            // Counts 1, 3 and 4 clear isMove, so the restarted Move picks a fresh random exit in
            // the same call. Any other count matches no case, so no move is scheduled and the
            // enemy stays where it is.
            switch (gridEnemie.listDirectionMove.Count)
            {
                case 1:
                    isMove = false;
                    StartCoroutine(Move());
                    break;
                case 2:
                    {
                        if(CheckMoveDirection())
                        {
                            Grid grid = gridEnemie.GetGridInDirection(direction);
                            gridEnemie = grid;
                            transform.SetParent(grid.transform);
                            LeanTween.moveLocal(this.gameObject, Vector3.zero, timeMove).
                            setOnComplete(() => {
                                StartCoroutine(Move());
                            });
                        }
                        else
                        {
                            isMove = false;
                            StartCoroutine(Move());
                        }
                    }
                    break;
                case 3:
                    isMove = false;
                    StartCoroutine(Move());
                    break;
                case 4:
                    isMove = false;
                    StartCoroutine(Move());
                    break;
            }
        }
    }

    bool CheckMoveDirection()
    {
        for (int i = 0; i < gridEnemie.listDirectionMove.Count; i++)
        {
            if (direction == gridEnemie.listDirectionMove[i])
                return true;
        }
        return false;
    }
}
