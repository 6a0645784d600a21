using UnityEngine;

/// <summary>
/// Продукт обсчёта пути в матрице. Содержит позицию, препятствие. Номер локации можно устаноливать вручную, так
/// проще передавать состояния между независимами точками пересчёта.
/// </summary>
public class RoadCheckEntity
{
    public Vector3 Position;
    public GameObject Obstacle;
	public bool IsRoadFolk;
    /// <summary>
    /// Left at -1 until a match-3 location number is set by hand.
    /// </summary>
    public int NumberMatch3Location = -1;

    public RoadCheckEntity(Vector3 position, GameObject underlay)
    {
        Position = position;
        // The underlay passed in is stored as the obstacle.
        Obstacle = underlay;
    }
}
