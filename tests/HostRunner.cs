using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Host;

/// <summary>
/// Runs the game's host in this process on a fresh prefs folder (or a given one), with frames run
/// without waiting for the wall clock. Commands are the host's own (`tap`, `print`, `wait`, `key`,
/// `pause`, `resume`, `show`, `quit`); the live objects stay reachable through Find and the game's
/// singletons until the next runner starts.
/// e.g. `using (var run = HostRunner.Run("wait 1", "tap PolicyPopup.Close", "wait 1")) { … run.Output … }`,
/// `HostRunner.RunIn(run.PrefsDir, "wait 1")` for a second launch on the same prefs,
/// or `new HostRunner { PrefsDir = dir, SeedPrefs = () => PlayerPrefs.SetInt("hints", 5), Width = 768, Height = 1024 }.Begin("wait 1")`.
/// </summary>
public sealed class HostRunner : IDisposable
{
	/// <summary>Null: a fresh temporary folder.</summary>
	public string PrefsDir;
	/// <summary>Runs with the prefs folder loaded, before the scene is built.</summary>
	public Action SeedPrefs;
	public int Width = 1080;
	public int Height = 1920;
	public string ConfigUrl;

	readonly StringBuilder output = new StringBuilder();

	public GameHost Host { get; private set; }

	/// <summary>Everything printed since the start.</summary>
	public string Output { get { return output.ToString(); } }

	/// <summary>Fresh prefs, then the commands.</summary>
	public static HostRunner Run(params string[] commands)
	{
		return new HostRunner().Begin(commands);
	}

	/// <summary>The given prefs folder (e.g. a previous run's, for a second launch), then the commands.</summary>
	public static HostRunner RunIn(string prefsDir, params string[] commands)
	{
		return new HostRunner { PrefsDir = prefsDir }.Begin(commands);
	}

	/// <summary>Starts the host (first frame and focus) and runs the commands.</summary>
	public HostRunner Begin(params string[] commands)
	{
		if (PrefsDir == null)
		{
			PrefsDir = Path.Combine(Path.GetTempPath(), "hostprefs-" + Guid.NewGuid().ToString("N"));
		}
		Directory.CreateDirectory(PrefsDir);
		Host = new GameHost(PrefsDir, ConfigUrl, Width, Height, false) { BeforeScene = SeedPrefs };
		output.Append(Host.Start());
		Do(commands);
		return this;
	}

	/// <summary>Runs more commands; hands back what they printed.</summary>
	public string Do(params string[] commands)
	{
		var sb = new StringBuilder();
		foreach (var c in commands)
		{
			sb.Append(Host.Run(c));
		}
		output.Append(sb);
		return sb.ToString();
	}

	/// <summary>Seeds the first count levels of a pack ("1" for 1-1 …) as completed.</summary>
	public static void SeedCompleted(int pack, int count)
	{
		for (int i = 1; i <= count; i++)
		{
			UnityEngine.PlayerPrefs.SetInt("level_completed_" + pack + "-" + i, 1);
		}
	}

	/// <summary>Drags the tile at one cell onto another (begin, drop, end), then waits for the swap.</summary>
	public static string[] Drag(int from, int to)
	{
		return new[] { "tap GameBoard.cellsList[" + from + "].boardHex.OnBeginDrag", "tap GameBoard.cellsList[" + to + "].OnDrop",
			"tap GameBoard.cellsList[" + from + "].boardHex.OnEndDrag", "wait 0.5" };
	}

	/// <summary>Taps the tile at a cell that many times, waiting for its turn after each tap.</summary>
	public static string[] Tap(int cell, int times)
	{
		var commands = new List<string>();
		for (int i = 0; i < times; i++)
		{
			commands.Add("tap GameBoard.cellsList[" + cell + "].boardHex.OnClick");
			commands.Add("wait 0.5");
		}
		return commands.ToArray();
	}

	/// <summary>The i-th active object of a type, in the order they were made.</summary>
	public T Find<T>(int index = 0) where T : UnityEngine.Object
	{
		return Host.Find<T>(index);
	}

	/// <summary>Quits the app if it still runs (prefs are written) and gives the console back.</summary>
	public void Dispose()
	{
		if (Host != null)
		{
			Host.Quit();
			Host.Dispose();
		}
	}
}
