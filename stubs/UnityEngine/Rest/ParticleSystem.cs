// Stands in for UnityEngine.ParticleSystem with its EmissionModule, MainModule and MinMaxCurve. No particles are
// simulated: the system holds its settings and its play state; time runs in game time while it plays and loops
// over its duration.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		private bool playing;
		private float playStartTime;
		private bool m_EnableEmission = true;
		private float m_Duration = 5f;
		private float m_PlaybackSpeed = 1f;
		private float m_StartDelay;
		private float m_StartSize = 1f;
		private MinMaxCurve m_StartLifetime = new MinMaxCurve(5f, 5f);

		public struct MinMaxCurve
		{
			internal float min;
			internal float max;

			public MinMaxCurve(float min, float max)
			{
				this.min = min;
				this.max = max;
			}
		}

		// Module views write through to their system, as Unity's do.
		public struct EmissionModule
		{
			private readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return system.m_EnableEmission; }
				set { system.m_EnableEmission = value; }
			}
		}

		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public MinMaxCurve startLifetime
			{
				get { return system.m_StartLifetime; }
				set { system.m_StartLifetime = value; }
			}
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }

		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public bool isPlaying { get { return playing; } }
		public float duration { get { return m_Duration; } }
		public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
		public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }

		// Playback position in seconds, after the start delay, wrapping at the duration.
		public float time
		{
			get
			{
				if (!playing)
					return 0f;
				float elapsed = (Time.time - playStartTime) * m_PlaybackSpeed - m_StartDelay;
				return elapsed <= 0f ? 0f : Mathf.Repeat(elapsed, m_Duration);
			}
		}

		public void Play()
		{
			if (!playing)
			{
				playing = true;
				playStartTime = Time.time;
			}
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
