// Stand-in for UnityEngine.Application, NetworkReachability and RuntimePlatform: the app's
// settings, opening addresses (printed) and quitting (tells the host).
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public static class Application
	{
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version { get; set; } = "1.0";
		public static bool isEditor
		{
			get { return false; }
		}
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url)
		{
			System.Console.Out.WriteLine("[url] " + url);
		}

		/// Saves the prefs, as quitting does on a device, and tells the host to end.
		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineRuntime.QuitRequested = true;
			EngineRuntime.RaiseQuit();
		}

		internal static void Reset()
		{
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
			Screen.fullScreen = false;
		}
	}
}
