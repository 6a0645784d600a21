using UnityEngine;

public class HeroOptions : AresBehaviour<HeroOptions> {
    /// <summary>
    /// Скорость ходьбы
    /// </summary>
    public float Speed = 5f;
    /// <summary>
    /// Скорость спуска и подъёма по лестнице
    /// </summary>
    public float SpeedDown = 25f;
	
}
