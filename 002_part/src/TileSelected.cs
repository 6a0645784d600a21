using UnityEngine;

/// <summary>
/// Marker over the selected tile of the match-3 board. It follows the tile while it moves and is
/// hidden when no tile is selected.
/// </summary>
public class TileSelected : AresBehaviour<TileSelected>
{
	Transform Tile;

	void Start()
	{
		if (Tile == null)
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the marker at the tile, or hides it for null.
	/// </summary>
	public void Init(Transform tile)
	{
		Tile = tile;
		if (Tile != null)
		{
			UpdatePosition();
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if (Tile != null)
			UpdatePosition();
		else
			gameObject.SetActive(false);
	}

	void UpdatePosition()
	{
		// The marker keeps its own depth, in front of or behind the tile as placed in the scene.
		Vector3 pos = Tile.position;
		pos.z = transform.position.z;
		transform.position = pos;
	}
}
