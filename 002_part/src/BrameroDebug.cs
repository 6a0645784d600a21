/// <summary>
/// Debug switch, off by default. While on, the city camera takes only keyboard panning and the city
/// heroine ignores SetDestination.
/// </summary>
public static class BrameroDebug
{
	public static bool DebugMode;
}
