// The example: `dotnet run --project example -- [--scene menu2|terrain2|extra] [--platform editor|windows|android]
// [--prefs FILE] [--fast]` starts a scene, then runs the commands read from standard input, one a line (see Host.Do),
// with frames paced to the wall clock (--fast: unpaced, for scripted runs). Everything the game prints goes to
// standard output. End of input quits.
using System;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = "menu2", platform = "editor", prefs = null;
			bool fast = false;
			for (int i = 0; i < args.Length; i += 2)
			{
				if (args[i] == "--fast") { fast = true; i--; continue; }
				switch (i + 1 < args.Length ? args[i] : "")
				{
					case "--scene": scene = args[i + 1]; break;
					case "--platform": platform = args[i + 1]; break;
					case "--prefs": prefs = args[i + 1]; break;
					default: Console.Error.WriteLine("usage: [--scene menu2|terrain2|extra] [--platform editor|windows|android] [--prefs FILE] [--fast]"); return 2;
				}
			}
			Host host = Host.Start(scene, platform, prefs);
			host.Pace = !fast;
			string line;
			while (!host.Quit && (line = Console.ReadLine()) != null) host.Do(line);
			return 0;
		}
	}
}
