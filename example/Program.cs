using System;

/// <summary>The start: loads the loading screen, then reads one command a line until input ends.</summary>
public static class Program {
	public static void Main(string[] args) {
		Host.Start(Settings.Read(args));
		string line;
		while ((line = Console.ReadLine()) != null) Console.Write(Host.Do(line));
	}
}
