/*
 * Copies the configured sorting layer and order onto the assigned renderer once, when Start runs.
 */
using UnityEngine;

public class SortText : MonoBehaviour
{
    public Renderer render;
    public int sortingOrder;
    public string sortingLayerName = string.Empty;

    private void Start()
    {
        render.sortingLayerName = sortingLayerName;
        render.sortingOrder = sortingOrder;
    }
}
