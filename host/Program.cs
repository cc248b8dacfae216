using System;

// The start: builds the game through GameHost and reads one command a line from standard input.
public static class Program
{
	public static void Main(string[] args)
	{
		GameHost host = new GameHost(args.Length > 0 ? args[0] : "playerprefs.txt");
		host.Start();
		string line;
		while (!host.Quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Console.Write(host.Run(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		host.Stop();
	}
}
