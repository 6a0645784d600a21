/*
 * Records one board cell's name, position, GameObjects, and tile and bonus types; setting Tile to
 * null resets type, bonus, neighbour link and activation.
 */
using UnityEngine;

public class TileCheck {
	#region Public Members

	public string Name;
	public Vector3 Position;
	public GameObject Obstacle;
	public GameObject Prison;
	public GameObject Underlay;
	public TileType TileType;
	public TileType BonusType = TileType.None;
	public TileCheck NeiborForColorBombAndUniversal;
	public bool isActivatedBonus;

	#endregion

	GameObject tile;

	public GameObject Tile {
		get {
			return this.tile;
		}

		set {
			this.tile = value;

			if (this.tile == null) {
				this.TileType = TileType.None;
				this.BonusType = TileType.None;
				this.NeiborForColorBombAndUniversal = null;
				this.isActivatedBonus = false;
			}
		}
	}

	/// <summary>
	/// Splits Name at its first underscore and returns both numbers minus one, so "3_5" gives (2,
	/// 4); no underscore gives (0, 0).
	/// </summary>
	public Vector2 GetIndexexForName() {
		var xy = Vector2.zero;

		for (int i = 0; i < this.Name.Length; i++) {
			if (this.Name[i] == '_') {
				xy.x = (float)System.Convert.ToDouble( this.Name.Substring( 0, i ) ) - 1;
				xy.y = (float)System.Convert.ToDouble( this.Name.Substring( i + 1, this.Name.Length - i - 1 ) ) - 1;

				break;
			}
		}

		return xy;
	}
}
