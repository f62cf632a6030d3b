// Stand-in for Unity's particle systems and legacy animation (UnityEngine): keeps play state only, nothing is drawn
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ParticleCollisionEvent
	{
		internal Vector3 point, speed;
		public Vector3 intersection { get { return point; } }
		public Vector3 velocity { get { return speed; } }
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public int maxParticles = 1000;
		bool playing;

		public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }

		protected internal override void OnEnableInternal() { if (playOnAwake) playing = true; }
		protected internal override void OnDisableInternal() { playing = false; }
		protected internal override void OnClone() { playing = false; }

		// One event at the meeting point the physics stand-in stored for this system, if any.
		public int GetSafeCollisionEventSize() { return ParticleHits.Points.ContainsKey(this) ? 1 : 0; }

		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
		{
			Vector3 p;
			if (collisionEvents == null || collisionEvents.Length == 0 || !ParticleHits.Points.TryGetValue(this, out p)) return 0;
			collisionEvents[0] = new ParticleCollisionEvent { point = p, speed = transform.forward * startSpeed };
			return 1;
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode;
		internal bool playing;
	}

	// Legacy animation: named states made from clips; CrossFade makes one state the playing one.
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		// Host side (and Unity's): adds a clip under a state name.
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		public void CrossFade(string animation)
		{
			AnimationState st = this[animation];
			if (st == null) return;
			foreach (AnimationState s in states) s.playing = s == st;
		}

		public bool IsPlaying(string name)
		{
			AnimationState st = this[name];
			return st != null && st.playing && isActiveAndEnabled;
		}

		protected internal override void OnClone()
		{
			states = states.ConvertAll(s => new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, playing = s.playing });
		}
	}
}
