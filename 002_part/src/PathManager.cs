/*
 * Holds the walkable grid built by PathOptions and hands out per-search copies and random free
 * positions; Init must run before either.
 */
using UnityEngine;

public class PathManager : AresBehaviour<PathManager>
{
    public Point[,] arPoints;
    public Vector2 Offset;
    public int Width = 100;
    public int Height = 100;
    /// <summary>
    /// Инициализаия
    /// </summary>
    public void Init()
    {
        InitMatrix();
    }




    /// <summary>
    /// Геттер матрицы PathManager
    /// </summary>
    internal Point[,] GetTable()
    {
        // Fresh array of copied Point values, so searches can overwrite Status without touching
        // arPoints.
        Point[,] tmpArrPoint = new Point[Height, Width];
        for (int i = 0; i < Height; i++)
        {
            for (int j = 0; j < Width; j++)
            {
                tmpArrPoint[i, j] = new Point(arPoints[i, j]);
            }
        }
        return tmpArrPoint;
    }

  

    public void InitMatrix()
    {
        arPoints = AresBehaviour<PathOptions>.Instance.GetPoints(Height, Width);
    }

    internal Vector3 GetRandomPosition()
    {
        Point p = arPoints[Random.Range(0, Height), Random.Range(0, Width)];
        // Needs at least one cell with Status -1, or this loop never ends.
        while (p.Status != -1)
        {
            p = arPoints[Random.Range(0, Height), Random.Range(0, Width)];
        }

        return p.Position;
    }
}
