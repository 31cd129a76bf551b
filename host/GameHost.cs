using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Plays the engine's part: builds the scene, runs frames at 30 a second of game time and
	/// carries out typed commands. Everything printed while it runs is captured; Start and Run hand
	/// back what they printed.
	/// </summary>
	public class GameHost : IDisposable
	{
		public const int FramesPerSecond = 30;
		public const float FrameTime = 1f / FramesPerSecond;

		readonly string prefsDir;
		readonly string configUrl;
		readonly int width;
		readonly int height;
		readonly bool realTime;
		readonly StringBuilder printed = new StringBuilder();
		TextWriter original;
		Stopwatch clock;

		/// <summary>Also write what is printed to the real standard output (the program does).</summary>
		public bool Echo;
		/// <summary>Runs after the prefs folder is set and before the scene is built (tests seed prefs here).</summary>
		public Action BeforeScene;
		public bool Quitted { get; private set; }
		public SceneBuilder Scene { get; private set; }
		public string Printed { get { return printed.ToString(); } }

		public GameHost(string prefsDir, string configUrl = null, int w = 1080, int h = 1920, bool realTime = false)
		{
			this.prefsDir = prefsDir;
			this.configUrl = configUrl;
			width = w;
			height = h;
			this.realTime = realTime;
		}

		/// <summary>Builds the scene, runs the first frame and gives the app focus, as a device does at launch.</summary>
		public string Start()
		{
			original = Console.Out;
			Console.SetOut(new Capture(this));
			int mark = printed.Length;
			EngineRuntime.Reset();
			Screen.SetSize(width, height);
			if (prefsDir != null)
			{
				PlayerPrefs.SetFolder(prefsDir);
			}
			ResetGameStatics();
			if (BeforeScene != null)
			{
				BeforeScene();
			}
			Scene = new SceneBuilder();
			Scene.Build();
			// The first object switched on is the build settings, which the store configuration reads.
			Scene.Activate(() => BuildConfigurator.Instance.Common.ServerConfigUrl = configUrl ?? "");
			clock = Stopwatch.StartNew();
			Frame();
			EngineRuntime.Broadcast("OnApplicationFocus", true);
			CheckQuit();
			return printed.ToString(mark, printed.Length - mark);
		}

		// Statics of the game's classes that a fresh process would start without (tests build many scenes in one).
		static void ResetGameStatics()
		{
			SetStatic(typeof(BuildConfigurator), "instance", null);
			SetStatic(typeof(RewardsController), "Instance", null);
			SetStatic(typeof(BoardHex), "draggingHex", null);
			SetStatic(typeof(InAppController), "storeController", null);
			SetStatic(typeof(InAppController), "storeExtensionProvider", null);
		}

		static void SetStatic(Type t, string name, object value)
		{
			var f = t.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null)
			{
				f.SetValue(null, value);
			}
		}

		/// <summary>One frame of game time; in real time it waits for its moment on the wall clock.</summary>
		public void Frame()
		{
			try
			{
				EngineRuntime.Frame(FrameTime);
			}
			catch (Exception e)
			{
				Console.WriteLine("[host] error in frame: " + e.GetType().Name + ": " + e.Message);
			}
		}

		/// <summary>Runs the given seconds of frames (real time keeps pace with the wall clock).</summary>
		public void Wait(float seconds)
		{
			int frames = (int)Math.Round(seconds * FramesPerSecond);
			var start = clock.Elapsed;
			for (int i = 1; i <= frames && !Quitted; i++)
			{
				if (realTime)
				{
					var due = start + TimeSpan.FromSeconds((double)i / FramesPerSecond);
					var left = due - clock.Elapsed;
					if (left > TimeSpan.Zero)
					{
						Thread.Sleep(left);
					}
				}
				Frame();
				CheckQuit();
			}
		}

		/// <summary>Carries out one command line and hands back what it printed.</summary>
		public string Run(string line)
		{
			int mark = printed.Length;
			line = (line ?? "").Trim();
			if (line.Length > 0 && !Quitted)
			{
				var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				Command(words[0], words.Skip(1).ToArray());
				if (!Quitted)
				{
					Frame();
					CheckQuit();
				}
			}
			return printed.ToString(mark, printed.Length - mark);
		}

		void Command(string cmd, string[] args)
		{
			try
			{
				switch (cmd)
				{
					case "tap":
					case "print":
						if (args.Length == 0)
						{
							Console.WriteLine("[host] " + cmd + " needs a path");
							return;
						}
						bool isCall;
						var v = PathResolver.Resolve(args[0], args.Skip(1).ToArray(), out isCall);
						if (cmd == "print")
						{
							Console.WriteLine(PathResolver.Format(v));
						}
						else if (!isCall)
						{
							Console.WriteLine("[host] " + args[0] + " is not a method");
						}
						break;
					case "wait":
						float s;
						if (args.Length != 1 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out s))
						{
							Console.WriteLine("[host] wait needs seconds");
							return;
						}
						Wait(s);
						break;
					case "key":
						KeyCode key;
						if (args.Length != 1 || !Enum.TryParse(args[0], true, out key))
						{
							Console.WriteLine("[host] unknown key: " + string.Join(" ", args));
							return;
						}
						Input.SetKeyDown(key);
						break;
					case "pause":
						EngineRuntime.Broadcast("OnApplicationPause", true);
						EngineRuntime.Broadcast("OnApplicationFocus", false);
						break;
					case "resume":
						EngineRuntime.Broadcast("OnApplicationPause", false);
						EngineRuntime.Broadcast("OnApplicationFocus", true);
						break;
					case "show":
						Show();
						break;
					case "quit":
						Quit();
						break;
					default:
						Console.WriteLine("[host] unknown command: " + cmd);
						break;
				}
			}
			catch (PathResolver.PathException e)
			{
				Console.WriteLine("[host] " + e.Message);
			}
			catch (Exception e)
			{
				Console.WriteLine("[host] error: " + e.GetType().Name + ": " + e.Message + Where(e));
			}
		}

		// Where an exception was thrown, as one short suffix (the innermost method).
		static string Where(Exception e)
		{
			var frames = new StackTrace(e, true).GetFrames();
			if (frames == null || frames.Length == 0 || frames[0].GetMethod() == null)
			{
				return "";
			}
			var m = frames[0].GetMethod();
			string file = frames[0].GetFileName();
			return " (at " + m.DeclaringType?.Name + "." + m.Name + (file == null ? "" : " " + Path.GetFileName(file) + ":" + frames[0].GetFileLineNumber()) + ")";
		}

		void CheckQuit()
		{
			if (!Quitted && EngineRuntime.QuitRequested)
			{
				Quit();
			}
		}

		/// <summary>OnApplicationQuit to every behaviour, then the prefs are written; the host is done.</summary>
		public void Quit()
		{
			if (Quitted)
			{
				return;
			}
			EngineRuntime.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			Quitted = true;
		}

		/// <summary>The current view and popup, then every text on screen with its object's path.</summary>
		public void Show()
		{
			var vm = ViewManager.inst;
			Console.WriteLine("view: " + Describe(vm.CurrentView));
			Console.WriteLine("popup: " + Describe(vm.CurrentPopup));
			foreach (var go in Roots())
			{
				ShowTexts(go.transform, go.name);
			}
		}

		static string Describe(object o)
		{
			return SceneBuilder.IsNull(o) ? "none" : o.GetType().Name;
		}

		static IEnumerable<GameObject> Roots()
		{
			return EngineRuntime.AllObjects.OfType<GameObject>().Where(g => g != null && g.transform.parent == null);
		}

		static void ShowTexts(Transform t, string path)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (var text in t.GetComponents<Text>())
			{
				if (text.enabled && !string.IsNullOrEmpty(text.text))
				{
					Console.WriteLine(path + ": " + text.text.Replace("\n", "\\n"));
				}
			}
			for (int i = 0; i < t.childCount; i++)
			{
				var c = t.GetChild(i);
				ShowTexts(c, path + "/" + c.name);
			}
		}

		/// <summary>The i-th active object of a type, in the order they were made.</summary>
		public T Find<T>(int index = 0) where T : UnityEngine.Object
		{
			var list = UnityEngine.Object.FindObjectsOfType(typeof(T));
			return index < list.Length ? (T)list[index] : null;
		}

		public void Dispose()
		{
			if (original != null)
			{
				Console.SetOut(original);
				original = null;
			}
		}

		// Console output goes to the capture (and, echoing, to the real output too).
		class Capture : TextWriter
		{
			readonly GameHost host;

			public Capture(GameHost host)
			{
				this.host = host;
			}

			public override Encoding Encoding { get { return Encoding.UTF8; } }

			public override void Write(char value)
			{
				host.printed.Append(value);
				if (host.Echo)
				{
					host.original.Write(value);
				}
			}

			public override void Write(string value)
			{
				host.printed.Append(value);
				if (host.Echo)
				{
					host.original.Write(value);
				}
			}

			public override void Flush()
			{
				if (host.Echo)
				{
					host.original.Flush();
				}
			}
		}
	}
}
