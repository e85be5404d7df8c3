// Stands in for the Unity 4 engine (UnityEngine): Animation, AnimationState, AnimationClip.
// Nothing is sampled: states keep their time, advanced by the frames' scaled time.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public AnimationClip() { }
	}

	public class AnimationState
	{
		internal string name;
		/// <summary>
		/// Each state is 1 s long whatever clip it names, unlike Unity, where a state's length is
		/// its clip's length.
		/// </summary>
		internal float len = 1f;
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; } = WrapMode.Once;
		public float time { get; set; }
		public bool enabled { get; set; }
		public float length { get { return len; } }
		public float normalizedTime { get { return time / len; } set { time = value * len; } }
		/// <summary>
		/// The mixing transform is ignored here, so the state still covers the whole object, unlike
		/// Unity, where it is limited to that transform's hierarchy.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }

		internal AnimationState Copy()
		{
			AnimationState s = new AnimationState();
			s.name = name; s.len = len; s.speed = speed; s.layer = layer; s.wrapMode = wrapMode; s.time = time; s.enabled = enabled;
			return s;
		}
	}

	public class Animation : Behaviour
	{
		internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		internal List<string> queue = new List<string>();

		public AnimationClip clip { get; set; }

		// The scene holds every clip: a state is made on first use, 1 s long.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { s = new AnimationState(); s.name = name; states[name] = s; }
				return s;
			}
		}

		bool AnyPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }

		public bool Play()
		{
			if (clip == null) return false;
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState st = this[animation];
			foreach (AnimationState s in states.Values)
				if (s != st && s.layer == st.layer && s.enabled) { s.enabled = false; s.time = 0f; }
			if (!st.enabled) st.time = 0f;
			st.enabled = true;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// fadeLength is ignored: the switch is at once, unlike Unity, which blends the states over
		/// fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			if (queue == QueueMode.PlayNow || !AnyPlaying) Play(animation);
			else if (!this.queue.Contains(animation)) this.queue.Add(animation);
			return this[animation];
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.enabled;
		}

		/// <summary>
		/// Empty here, unlike Unity, which applies the current states to the pose at once.
		/// </summary>
		public void Sample() { }

		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0f; }
			queue.Clear();
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.wrapMode != WrapMode.Loop && s.time >= s.len) { s.enabled = false; s.time = 0f; }
			}
			if (queue.Count > 0 && !AnyPlaying) { string next = queue[0]; queue.RemoveAt(0); Play(next); }
		}

		internal override void OnCloned()
		{
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> kv in states) copy[kv.Key] = kv.Value.Copy();
			states = copy;
			queue = new List<string>(queue);
		}

		internal static void AdvanceAll(float dt)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.Dead || g.InPrefab || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is Animation && !c.destroyed && ((Animation)c).isEnabled) ((Animation)c).Advance(dt);
			}
		}
	}
}
