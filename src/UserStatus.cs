using System;

public static class UserStatus
{
	/// <summary>
	/// True when the game is started with the argument -advanced.
	/// </summary>
	public static bool isAdvancedModeEnabled = Array.IndexOf(Environment.GetCommandLineArgs(), "-advanced") >= 0;
}
