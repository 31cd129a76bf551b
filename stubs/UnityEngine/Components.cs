// Stand-in for the engine's built-in components that src uses: AudioSource (plays are printed),
// Camera (screen and world coordinates coincide), ParticleSystem (shape and main modules) and
// CanvasGroup.
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		bool paused;

		static void Print(string what, AudioClip c)
		{
			Console.Out.WriteLine("[audio] " + what + " " + (c == null ? "none" : c.name));
		}

		public void Play()
		{
			isPlaying = true;
			paused = false;
			Print("play", clip);
		}

		public void PlayOneShot(AudioClip clip)
		{
			Print("play", clip);
		}

		public void Stop()
		{
			isPlaying = false;
			paused = false;
			Print("stop", clip);
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			isPlaying = false;
			paused = true;
			Print("pause", clip);
		}

		public void UnPause()
		{
			if (!paused)
				return;
			isPlaying = true;
			paused = false;
			Print("resume", clip);
		}
	}

	/// No renderer: screen points and world points are the same numbers.
	public sealed class Camera : Behaviour
	{
		/// The first camera on an active object; one is made when the scene has none.
		public static Camera main
		{
			get
			{
				Camera c = Object.FindObjectOfType<Camera>();
				if (c == null)
					c = new GameObject("Main Camera").AddComponent<Camera>();
				return c;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x, position.y, transform.position.z + position.z);
		}
	}

	public sealed class ParticleSystem : Component
	{
		[SerializeField] float shapeRadius = 1f;
		[SerializeField] Color startColor = Color.white;

		public ShapeModule shape
		{
			get { return new ShapeModule(this); }
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		/// Writes go through to the particle system, as in Unity.
		public struct ShapeModule
		{
			readonly ParticleSystem ps;

			internal ShapeModule(ParticleSystem ps)
			{
				this.ps = ps;
			}

			public float radius
			{
				get { return ps.shapeRadius; }
				set { ps.shapeRadius = value; }
			}
		}

		public struct MainModule
		{
			readonly ParticleSystem ps;

			internal MainModule(ParticleSystem ps)
			{
				this.ps = ps;
			}

			public MinMaxGradient startColor
			{
				get { return new MinMaxGradient(ps.startColor); }
				set { ps.startColor = value.color; }
			}
		}

		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color)
			{
				this.color = color;
			}

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		public bool blocksRaycasts { get; set; } = true;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}
	}
}
