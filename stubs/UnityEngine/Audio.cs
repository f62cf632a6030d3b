// Stand-in for Unity's audio (UnityEngine): keeps play state on game time only, nothing is heard
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	// A placeholder sound: a name and a length in seconds (host side: new AudioClip("boom", 1.5f)).
	public class AudioClip : Object
	{
		float len;
		public AudioClip(string name, float length) { this.name = name; len = length; }
		public float length { get { return len; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		bool playing;
		float endTime;

		// A non-looping source plays for its clip's length over |pitch| of game time; a disabled or inactive one is silent.
		public bool isPlaying
		{
			get { return playing && isActiveAndEnabled && (loop || Time.time < endTime); }
		}

		public void Play()
		{
			if (clip == null) { playing = false; return; }
			playing = true;
			float p = Mathf.Abs(pitch);
			endTime = p > 0f ? Time.time + clip.length / p : float.PositiveInfinity;
		}

		public void Stop() { playing = false; }

		protected internal override void OnEnableInternal() { if (playOnAwake) Play(); }
		protected internal override void OnDisableInternal() { playing = false; }
		protected internal override void OnClone() { playing = false; }
	}
}
