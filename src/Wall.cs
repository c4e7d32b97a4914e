/*
 * Value type holding two Index values, index_O and index_D, for one wall.
 */
using UnityEngine;
public struct Wall
{
    public Index index_O;
    public Index index_D;
}
