/*
 * Turns a one-finger swipe on colliders in touchInputMask into an angle in degrees and passes it
 * to GamePlayController.GetDirection. Touches are ignored unless the game is in GAME_PLAY and
 * isProgress is false.
 */
using UnityEngine;

public class InputHandle : MonoBehaviour
{
    public LayerMask touchInputMask;
    private RaycastHit2D hit;
    public Vector2 vt1, vt2;
    // Update is called once per frame
    public void Update()
    {
        if (Units.state != Units.StateGame.GAME_PLAY)
            return;

        if (GamePlayController.gamePlayController.isProgress)
            return;

        if (Input.touchCount > 0)
        {
            // Only the first touch is read, and both the press and the release must land on a
            // masked collider.
            Touch touch = Input.touches[0];
            Vector2 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
            // A zero-direction raycast tests only the touched point.
            hit = Physics2D.Raycast(touchPosition, Vector2.zero, Mathf.Infinity, touchInputMask);
            if (hit != null && hit.collider != null)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    vt1 = Camera.main.ScreenToWorldPoint(touch.position);
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    vt2 = Camera.main.ScreenToWorldPoint(touch.position);
                    // vt1 keeps the last press that hit, so the angle runs from that point to the
                    // release point.
                    GamePlayController.gamePlayController.GetDirection(AngleInDeg(vt1, vt2));
                }
                return;
            }
        }
    }
    public float AngleInRadian(Vector2 vt1, Vector2 vt2)
    {
        // Atan2 gives -π to π; in degrees a swipe right is 0, up is 90, left is 180 and down is
        // -90.
        return Mathf.Atan2(vt2.y - vt1.y, vt2.x - vt1.x);
    }
    public float AngleInDeg(Vector2 vt1, Vector2 vt2)
    {
        return AngleInRadian(vt1, vt2) * Mathf.Rad2Deg;
    }
}
