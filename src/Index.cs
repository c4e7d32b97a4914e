/*
 * Serializable value pair holding a row and a column.
 */
using UnityEngine;
[System.Serializable]
public struct Index
{
    public int row;
    public int col;
    public Index(int row, int col)
    {
        this.row = row;
        this.col = col;
    }
}
