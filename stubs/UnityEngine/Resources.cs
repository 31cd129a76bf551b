// Stand-in for UnityEngine.Resources and the assets it loads (TextAsset, Font, Sprite, AudioClip):
// Load reads Resources/<path>.<any extension> under the program's folder; missing loads as null.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static string RootFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(RootFolder, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (Path.GetFileNameWithoutExtension(f) != name && Path.GetFileName(f) != name)
					continue;
				Object o = Make(f, Path.GetExtension(f).ToLowerInvariant(), type);
				if (o != null)
				{
					o.name = name;
					return o;
				}
			}
			return null;
		}

		/// <summary>
		/// Only a TextAsset keeps the file's content; a Font, Sprite or AudioClip comes back blank
		/// (a Sprite always 100 by 100), while Unity loads the real font, image or sound.
		/// </summary>
		static Object Make(string file, string ext, Type type)
		{
			bool any = type == typeof(Object);
			if (type == typeof(Font) || (any && (ext == ".ttf" || ext == ".otf")))
				return new Font();
			if (type == typeof(Sprite) || (any && (ext == ".png" || ext == ".jpg")))
				return new Sprite();
			if (type == typeof(AudioClip) || (any && (ext == ".wav" || ext == ".mp3" || ext == ".ogg")))
				return new AudioClip();
			if (type == typeof(TextAsset) || any)
				return new TextAsset(File.ReadAllBytes(file));
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text
		{
			get { return WWW.Decode(data); }
		}
	}

	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}

	/// A blank picture of a given size (textureRect and rect are that size).
	public class Sprite : Object
	{
		public Sprite() : this("Sprite")
		{
		}

		public Sprite(string name, float width = 100f, float height = 100f)
		{
			this.name = name;
			textureRect = new Rect(0f, 0f, width, height);
		}

		public Rect textureRect { get; private set; }
	}

	public class AudioClip : Object
	{
		public AudioClip() : this("AudioClip")
		{
		}

		public AudioClip(string name)
		{
			this.name = name;
		}
	}
}
