/// <summary>
/// Opens the lobby and plays the commands read from standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameSetup.Boot();
		GameConsole.Run(System.Console.In, System.Console.Out);
	}
}
