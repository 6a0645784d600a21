/*
 * Grid cell with a world Position and a Status; searches treat -1 as free and number visited cells
 * from 0.
 */
using UnityEngine;

[System.Serializable]
public struct Point
{
    public int Status;
    public Vector3 Position;

    public Point(int Status, Vector3 position)
    {
        this.Status = Status;
        Position = position;
    }

    public Point(Point clone)
    {
        Status = clone.Status;
        Position = clone.Position;
    }
}
