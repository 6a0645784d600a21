/// <summary>
/// This value is the time to build or repair, in the unit the game uses for build timers.
/// </summary>
public class CityOptions : BrameroBehaviour<CityOptions>
{
    /// <summary>
    /// Время необходимое для строительства/ремонта строений
    /// </summary>
    public float TimeBuild = 6;
}
