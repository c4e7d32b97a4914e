/*
 * Builds a drawn line from mouse positions, extending the LineRenderer and EdgeCollider2D with
 * each accepted point; points 1, 3, 5 and so on also get an empty child GameObject stored in
 * listPosition.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Line : MonoBehaviour {
    public LineRenderer lineRenderer;
    public EdgeCollider2D edgeCol;
    public Material materialChange;
    private List<Vector2> points;

    public List<GameObject> listPosition = new List<GameObject>();

	public void UpdateLine (Vector2 mousePos) {
        if (points == null) {
            points = new List<Vector2>();
            SetPoint(mousePos);
            return;
        }
        // Later points are kept only when more than 0.1 units from the last one, so tiny mouse
        // moves add no points.
        if (Vector2.Distance(points.Last(), mousePos) > .1f) {
            SetPoint(mousePos);
        }
    }

    void SetPoint (Vector2 point) {
        points.Add(point);
        lineRenderer.positionCount = points.Count;
        lineRenderer.SetPosition(points.Count - 1, point);
        if (points.Count % 2 != 0) {
            GameObject temp = new GameObject();
            temp.transform.SetParent(transform);
            temp.transform.position = point;
            listPosition.Add(temp);
        }
        // With only one point, the collider is left as it was.
        if (points.Count > 1) 
            edgeCol.points = points.ToArray();
    }

    public void SetMaterialChange() {
        lineRenderer.material = materialChange;
    }
}
