/*
 * Stores a flat array of path points and either rebuilds it as a grid or re-marks each point's
 * status.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathOptions : BrameroBehaviour<PathOptions>
{
    [SerializeField]
    public Point[] p;
    public Point[,] GetPoints(int Height, int Width)
    {
        int a = 0;
        Point[,] r = new Point[Height, Width];
        for (int i = 0; i < Height; i++)
            for (int j = 0; j < Width; j++)
            {
                // Row-major fill: r[i, j] takes p[i*Width + j], so p needs at least Height*Width
                // entries.
                r[i, j] = p[a];
                a++;
            }
        return r;
    }

    public void SaveData(List<Vector3> lstGreen)
    {
        List<Point> lP = new List<Point>();


        for (int i = 0; i < p.Length; i++)
        {
            // Points whose position is in lstGreen get status -1, and all others get -2.
            if (lstGreen.Contains(p[i].Position))
                p[i].Status = -1;
            else
                p[i].Status = -2;
        }
        Debug.LogError("save");
    }
}
