// Stand-in for the Unity engine's animator, audio, navigation, UI, saved preferences and script
// attributes: only the members the game calls. A plain stand-in; not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// SetTrigger and Play start a clip whose normalizedTime counts one a second of game time; with
	/// root motion on, deltaPosition is the walk clip's motion: forward times "Vertical".
	/// </summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		float m_ClipTime;
		public bool applyRootMotion;
		public Vector3 deltaPosition;
		/// <summary>Stand-in only: the clip playing, by the trigger or state that started it.</summary>
		public string clip = "";

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public bool GetBool(string name) => m_Bools.GetValueOrDefault(name);
		public void SetTrigger(string name) { Play(name); }

		public void Play(string stateName)
		{
			clip = stateName;
			m_ClipTime = 0;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = m_ClipTime };

		internal void Step()
		{
			m_ClipTime += Time.deltaTime;
			deltaPosition = applyRootMotion ? transform.forward * m_Floats.GetValueOrDefault("Vertical") * Time.deltaTime : Vector3.zero;
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		/// <summary>Stand-in only: what it has played, in order.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
	}

	public class AudioClip : Object { }

	public class Sprite : Object { }

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();

		public static bool HasKey(string key) => s_Ints.ContainsKey(key);
		public static int GetInt(string key) => s_Ints.GetValueOrDefault(key);
	}

	public class HeaderAttribute : System.Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : System.Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public class RequireComponent : System.Attribute
	{
		public RequireComponent(System.Type requiredComponent) { }
	}
}

namespace UnityEngine.AI
{
	/// <summary>While enabled and not stopped, walks its object straight to the destination.</summary>
	public class NavMeshAgent : Behaviour
	{
		bool m_Stopped;
		public float speed = 3.5f;
		public Vector3 destination;

		public void Stop() { m_Stopped = true; }

		public void Resume() { m_Stopped = false; }

		internal void Step()
		{
			Vector3 way = destination - transform.position;
			float stride = speed * Time.deltaTime;
			if (!m_Stopped)
				transform.position = way.magnitude <= stride ? destination : transform.position + way * (stride / way.magnitude);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Button : Component { }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Empty: the scripts import this namespace and call nothing in it.</summary>
	public static class SceneManager { }
}
