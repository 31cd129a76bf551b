using System;
using System.IO;

namespace Host
{
	/// <summary>
	/// The start: `--prefs DIR`, `--config-url URL`, `--screen WxH`; then commands from standard
	/// input, one a line, until `quit`, the app quitting, or the end of input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = null;
			string configUrl = null;
			int w = 1080, h = 1920;
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--prefs":
						prefs = value;
						i++;
						break;
					case "--config-url":
						configUrl = value;
						i++;
						break;
					case "--screen":
						var parts = (value ?? "").ToLowerInvariant().Split('x');
						if (parts.Length != 2 || !int.TryParse(parts[0], out w) || !int.TryParse(parts[1], out h))
						{
							Console.Error.WriteLine("--screen takes WxH, e.g. 768x1024");
							return 2;
						}
						i++;
						break;
					default:
						Console.Error.WriteLine("usage: Host [--prefs DIR] [--config-url URL] [--screen WxH] < commands");
						return 2;
				}
			}
			if (prefs != null)
			{
				Directory.CreateDirectory(prefs);
			}

			using (var host = new GameHost(prefs, configUrl, w, h, true) { Echo = true })
			{
				host.Start();
				string line;
				while (!host.Quitted && (line = Console.In.ReadLine()) != null)
				{
					host.Run(line);
				}
				host.Quit();
			}
			return 0;
		}
	}
}
