using UnityEngine;

/// <summary>
/// Starting values for a new profile, and overrides for the start location.
/// </summary>
public class PlayerOptions : AresBehaviour<PlayerOptions>
{
    /// <summary>
    /// Начальное количество монет
    ///  </summary>
    public int StartMoney = 4400;

    /// <summary>
    /// Начальное количество эфира
    /// </summary>
    public int StartEssence = 0;

    /// <summary>
    /// Логин
    /// </summary>
    public string playerName;

    /// <summary>
    /// When set, the next load uses StartLocation and then clears this flag.
    /// </summary>
    public bool useThisStartLocation = false;
    public bool ChangeTileAlways = false;
    public string StartLocation = "2";
}
