/*
 * Turns the ball's collisions into results through LineCreator.lineCreator and Units.state. A
 * coloured segment ends the game as a loss. An armour segment is destroyed, with effects, and may
 * start a termination check. The middle wins only when no expansion or termination shells remain.
 */
using UnityEngine;

/// <summary>
/// The circle game's ball. What it touches decides the shot: an open arc (layer 11) lets it
/// through, a coloured segment (layer 12) loses, armour (layer 13) breaks, the middle wins.
/// </summary>
public class PlayerCircle : MonoBehaviour
{
    public Rigidbody2D rigid;
    public float force = 15f;

    public void AddForce(Vector2 dir)
    {
        // The direction is normalized, so only its angle matters and the push always has the
        // strength given by force (15 by default).
        rigid.AddForce(dir.normalized * force);
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Once the game is won or lost, later contacts are ignored, so one shot cannot both win
        // and lose.
        if (Units.state == Units.StateGame.GAME_WIN || Units.state == Units.StateGame.GAME_LOSE)
            return;
        LineCreator lineCreator = LineCreator.lineCreator;
        GameObject obj = coll.gameObject;
        if (obj.layer == 12)
        {
            Units.state = Units.StateGame.GAME_LOSE;
            lineCreator.CreateEffectBall(gameObject);
            lineCreator.GameOver();
        }
        else if (obj.layer == 13)
        {
            lineCreator.CreateEffectLine((int)GameManager.modeGameCircle, transform.position);
            Destroy(obj);
            lineCreator.CreateEffectBall(gameObject);
            if (LineCreator.flagTermination)
                lineCreator.StartCheckTermination();
        }
        else if (obj == lineCreator.renderCircleMidle.gameObject)
        {
            // With expansion or termination on and shells still present, the middle only plays the
            // ball effect or expands. A win needs numberShell at 0 or neither flag set.
            if (LineCreator.flagExpansion && lineCreator.numberShell > 0)
            {
                lineCreator.CheckExpansion();
                lineCreator.CreateEffectBall(gameObject);
            }
            else if (LineCreator.flagTermination && lineCreator.numberShell > 0)
            {
                lineCreator.CreateEffectBall(gameObject);
            }
            else
            {
                Units.state = Units.StateGame.GAME_WIN;
                lineCreator.GameWin();
            }
        }
    }
}
