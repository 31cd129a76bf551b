// Stand-in for UnityEngine.Input and KeyCode: keys, touches and the pointer, as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;

		/// The key counts as pressed during the next frame only.
		public static void SetKeyDown(KeyCode key)
		{
			down.Add(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			down.Clear();
			mousePosition = Vector3.zero;
			touchCount = 0;
			multiTouchEnabled = true;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Home = 278, End = 279,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2,
	}
}
