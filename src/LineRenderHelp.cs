/*
 * Draws a help path through grid cells with a LineRenderer drawn at sorting order 3 on the Default
 * layer. The line width scales with the ratio passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineRenderHelp : MonoBehaviour
{
    public LineRenderer lineRender;
    void Start()
    {
        lineRender = lineRender.GetComponent<LineRenderer>();
        lineRender.GetComponent<Renderer>().sortingLayerName = "Default";
        lineRender.GetComponent<Renderer>().sortingOrder = 3;
        }
    
    public void SetLineRender(List<Grid> list,float ratio)
    {
        lineRender.startWidth = 0.14f * ratio;
        // Only the first half of the list is used, by integer division: 10 cells give points
        // list[0] to list[4], and 7 cells give 3 points.
        lineRender.positionCount = list.Count / 2;
        for (int i = 0; i < lineRender.positionCount; i++)
        {
            lineRender.SetPosition(i, list[i].transform.position);
        }
    }

    public void SetActive(bool value)
    {
        this.gameObject.SetActive(value);
    }
}
