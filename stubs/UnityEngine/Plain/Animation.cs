// Stands in for Unity's legacy UnityEngine.Animation, AnimationState, AnimationClip, TrackedReference, WrapMode, PlayMode (Unity 4 API), written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	// Base of AnimationState: usable as a bool (true when it exists), as in Unity.
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists)
		{
			return (object)exists != null;
		}
	}

	// Animation data without curves: a name, a length in seconds and a wrap mode.
	public class AnimationClip : Object
	{
		float _length = 1f;

		public WrapMode wrapMode;

		public AnimationClip()
		{
		}

		// For the host (as the imported asset): a clip of the given length in seconds.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		public float length
		{
			get { return _length; }
		}
	}

	// One clip's playing state on an Animation: time runs at speed while enabled, and the weight
	// fades towards its target during a CrossFade.
	public class AnimationState : TrackedReference
	{
		internal Animation owner;
		internal float targetWeight;
		internal float fadeSpeed;	// weight per second; 0 = no fade under way
		internal bool stopWhenFaded;
		List<Transform> mixingTransforms = new List<Transform>();

		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float weight;
		public float speed = 1f;
		public float time;
		public int layer;
		public WrapMode wrapMode;

		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			this.owner = owner;
			this.name = name;
			this.clip = clip;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		internal AnimationState CopyFor(Animation newOwner)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.owner = newOwner;
			s.mixingTransforms = new List<Transform>(mixingTransforms);
			return s;
		}

		// 1 second when the host gave no clip for this name.
		public float length
		{
			get { return clip != null ? clip.length : 1f; }
		}

		public void AddMixingTransform(Transform mix)
		{
			AddMixingTransform(mix, true);
		}

		public void AddMixingTransform(Transform mix, bool recursive)
		{
			if (!mixingTransforms.Contains(mix))
				mixingTransforms.Add(mix);
		}

		// Stand-in extra for the host: the transforms AddMixingTransform limited this state to.
		public Transform[] GetMixingTransforms()
		{
			return mixingTransforms.ToArray();
		}

		// The wrap mode in effect: the state's, else the Animation's, else Once.
		internal WrapMode EffectiveWrapMode
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return WrapMode.Once;
			}
		}

		internal void StopNow()
		{
			enabled = false;
			time = 0f;
			weight = 0f;
			targetWeight = 0f;
			fadeSpeed = 0f;
			stopWhenFaded = false;
		}
	}

	// Plays no curves; keeps which clips play on which layer, their times, speeds and weights.
	// animation["name"] gives the state of that name, made on first use when the host did not AddClip it.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		bool awoken;

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationState this[string name]
		{
			get
			{
				if (name == null) return null;
				AnimationState s = Find(name);
				if (s == null)
				{
					s = new AnimationState(this, name, null);
					states.Add(s);
				}
				return s;
			}
		}

		public bool IsPlaying(string name)
		{
			if (name == null) return false;
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		// Stand-in extra for the host: the clip playing with the most weight on a layer (null when none).
		public string GetCurrentName(int layer)
		{
			AnimationState best = null;
			foreach (AnimationState s in states)
				if (s.enabled && s.layer == layer && (best == null || s.targetWeight > best.targetWeight))
					best = s;
			return best != null ? best.name : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = Find(newName);
			if (s != null)
				states.Remove(s);
			states.Add(new AnimationState(this, newName, clip));
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			if (clip == null) return false;
			if (Find(clip.name) == null)
				states.Add(new AnimationState(this, clip.name, clip));
			return Play(clip.name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		// Starts the state at full weight (from where it is when already playing) and stops the others
		// of its layer (or all of them).
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null) return false;
			awoken = true;
			foreach (AnimationState s in states)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
					s.StopNow();
			target.enabled = true;
			target.weight = 1f;
			target.targetWeight = 1f;
			target.fadeSpeed = 0f;
			target.stopWhenFaded = false;
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
		}

		// Fades the state in over fadeLength seconds and fades out (then stops) the others of its
		// layer (or all of them).
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null) return;
			awoken = true;
			foreach (AnimationState s in states)
				if (s != target && s.enabled && (mode == PlayMode.StopAll || s.layer == target.layer))
					FadeTo(s, 0f, fadeLength, true);
			if (!target.enabled)
			{
				target.enabled = true;
				target.weight = 0f;
			}
			FadeTo(target, 1f, fadeLength, false);
		}

		static void FadeTo(AnimationState s, float weight, float fadeLength, bool stopWhenFaded)
		{
			s.targetWeight = weight;
			s.stopWhenFaded = stopWhenFaded;
			if (fadeLength <= 0f)
			{
				s.weight = weight;
				s.fadeSpeed = 0f;
				if (stopWhenFaded && weight <= 0f) s.StopNow();
			}
			else
			{
				s.fadeSpeed = 1f / fadeLength;
			}
		}

		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.time = 0f;
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states)
				if (s.name == name) return s;
			return null;
		}

		// Advances the enabled states by game time: fades, then wrap (Once/Clamp stop and rewind at the end;
		// Loop, PingPong and ClampForever keep playing). The first update plays the default clip when
		// playAutomatically is on.
		internal override void EngineUpdate()
		{
			if (!awoken)
			{
				awoken = true;
				if (playAutomatically && clip != null)
					Play();
			}
			float dt = Time.deltaTime;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.fadeSpeed > 0f)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeSpeed * dt);
					if (s.weight == s.targetWeight)
					{
						s.fadeSpeed = 0f;
						if (s.stopWhenFaded && s.weight <= 0f)
						{
							s.StopNow();
							continue;
						}
					}
				}
				WrapMode mode = s.EffectiveWrapMode;
				if ((mode == WrapMode.Once) && ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f)))
					s.StopNow();
			}
		}

		// An Instantiate clone gets its own states.
		internal override void EngineCloned()
		{
			base.EngineCloned();
			List<AnimationState> copies = new List<AnimationState>();
			foreach (AnimationState s in states)
				copies.Add(s.CopyFor(this));
			states = copies;
		}
	}
}
