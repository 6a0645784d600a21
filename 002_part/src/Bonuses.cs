using UnityEngine;

public class Bonuses : AresBehaviour<Bonuses> {
    /// <summary>
    /// Колличество ходов бонуса 1
    /// </summary>
    public int Turns_bonus1 = 7;
	
}
