// Host part: the console program. Reads commands from standard input, one a line (# starts a
// comment), echoes each as "> line" and prints the screen after the start and after each command.
using System;

public static class Program
{
	public static void Main()
	{
		Host host = new Host(Console.Out);
		host.Start();
		string line;
		while (!host.quit && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			host.Command(line);
		}
	}
}
