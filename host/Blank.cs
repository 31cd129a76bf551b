using UnityEngine;

namespace Host
{
	/// <summary>The blank assets that stand in for the scene's sprites, sounds and fonts.</summary>
	public static class Blank
	{
		public static Sprite NewSprite(string name)
		{
			return new Sprite(name, 100f, 100f);
		}

		public static AudioClip NewClip(string name)
		{
			return new AudioClip(name);
		}

		public static Font NewFont(string name)
		{
			return new Font(name);
		}
	}
}
