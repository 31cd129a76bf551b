// Stand-in for UnityEngine.Application and NetworkReachability: the app's
// settings, opening addresses (printed) and quitting (tells the host).
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor
		{
			get { return false; }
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
