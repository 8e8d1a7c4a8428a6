/// <summary>
/// Switches that gate the game's log output: general messages, the more detailed ones, and the
/// platform's.
/// </summary>
public static class Debugger
{
	public static bool AllowDebug = true;
	public static bool Verbose = false;
	public static bool Platform = false;
}
