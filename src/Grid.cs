/*
 * A maze cell. It stores its row and column, its neighbouring cells in bource indexed by
 * DirectionGrid value, and the directions it can be left by in listDirectionMove; the ball and
 * enemy movement code reads these to step between cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour
{
    public enum DirectionGrid
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
    }

    public enum TypeGrid
    {
        Normal,
        Ice,
    }

    public int row;
    public int column;
    public List<DirectionGrid> listDirectionWall = new List<DirectionGrid>();

    public List<DirectionGrid> listDirectionMove = new List<DirectionGrid>();

    public List<Grid> bource = new List<Grid>();
    public List<GameObject> listWall = new List<GameObject>();

    public TypeGrid type;
    public Player ball;
    public void SetPosition( int _row, int _column)
    {
        row = _row;
        column = _column;
    }

    public void SetTypeGrid(TypeGrid typeGrid)
    {
        type = typeGrid;
    }

    public Grid GetGridInDirection(DirectionGrid dir)
    {
        // bource must hold neighbours in the order Left, Top, Right, Bottom, so Right, which is 2,
        // reads bource[2].
        return bource[(int)dir];
    }
    public DirectionGrid GetDirectionInGrid(Grid grid)
    {
        for (int i=0; i < bource.Count; i++)
        {
            if (grid == bource[i])
            {
                return (DirectionGrid)i;
            }
        }
        // A cell that is not a neighbour falls back to Top.
        return DirectionGrid.Top;
    }

    public bool CheckSymmetry(DirectionGrid dir)
    {
        // Left and Right are even while Top and Bottom are odd, so equal parity means the same
        // axis; Right checked against Left gives true. listDirectionMove must not be empty.
        if ((int)dir % 2 != (int)listDirectionMove[0] % 2) return false;
        return true;
    }
}
