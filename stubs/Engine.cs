// Stand-in for the Unity engine's core: objects, components, transforms, time, coroutines and the
// frame loop that the example drives. A plain stand-in so that the game's scripts run; not the engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();

		public static T FindObjectOfType<T>() => Engine.Live<T>().FirstOrDefault();

		/// <summary>A plain copy: name, tag and layer, at the given place.</summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		bool m_Active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.s_Objects.Add(this);
		}

		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) { m_Active = value; }

		public bool CompareTag(string value) => tag == value;

		public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			m_Components.Add(component);
			return component;
		}

		/// <summary>Calls the named method on every script of this object, as the engine's messages do.</summary>
		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour script in m_Components.OfType<MonoBehaviour>().ToList())
				Engine.Send(script, methodName);
		}

		/// <summary>The first active object of that name.</summary>
		public static GameObject Find(string name) => Engine.s_Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			if (!coroutine.Step())
				Engine.s_Coroutines.Add(coroutine);
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine) { Engine.s_Coroutines.Remove(routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>A child keeps its place on its parent as the parent moves and turns.</summary>
	public class Transform : Component
	{
		readonly List<Transform> m_Children = new List<Transform>();
		Transform m_Parent;
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;

		/// <summary>Keeps the world place, as the engine's parent setter does.</summary>
		public Transform parent
		{
			get => m_Parent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				m_Parent?.m_Children.Remove(this);
				m_Parent = value;
				value?.m_Children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int index) => m_Children[index];

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * m_LocalPosition;
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.rotation.inverse * (value - m_Parent.position);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : m_Parent.rotation.inverse * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate(float x, float y, float z) { rotation = rotation * Quaternion.Euler(x, y, z); }

		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			float flat = new Vector3(d.x, 0, d.z).magnitude;
			rotation = Quaternion.Euler(Mathf.Atan2(-d.y, flat) / Mathf.Deg2Rad, Mathf.Atan2(d.x, d.z) / Mathf.Deg2Rad, 0);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = new Quaternion { q = Quaternion.Axis(axis.N, angle) };
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
		public static float time;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes on a later frame, once the game time its WaitForSeconds asks for has passed.</summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour m_Owner;
		readonly IEnumerator m_Routine;
		float m_ResumeAt;
		int m_Frame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }

		/// <summary>Runs to the next yield when due; true once the routine has ended.</summary>
		internal bool Step()
		{
			if (m_Frame == Engine.s_Frame || Time.time < m_ResumeAt)
				return false;
			if (!m_Routine.MoveNext())
				return true;
			m_Frame = Engine.s_Frame;
			m_ResumeAt = Time.time + (m_Routine.Current is WaitForSeconds wait ? wait.m_Seconds : 0);
			return false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.Error.WriteLine(message); }

		public static void LogException(System.Exception exception)
		{
			Engine.Errors.Add(exception.GetType().Name + ": " + exception.Message);
			System.Console.Error.WriteLine(exception);
		}

		/// <summary>Draws nothing: there is no renderer.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>
	/// The frame loop the example drives, one fixed step a frame: Awake, Start, FixedUpdate, the
	/// physics step, Update, animators and agents, coroutines, LateUpdate.
	/// </summary>
	public static class Engine
	{
		public const float Step = 0.02f;
		/// <summary>The exceptions that messages threw, as the console logs them.</summary>
		public static readonly List<string> Errors = new List<string>();
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static int s_Frame;
		static readonly Dictionary<(System.Type, string), MethodInfo> s_Methods = new Dictionary<(System.Type, string), MethodInfo>();
		static HashSet<(Collider, Rigidbody)> s_Inside = new HashSet<(Collider, Rigidbody)>();

		public static void Reset()
		{
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Inside.Clear();
			Errors.Clear();
			Time.time = 0;
			Time.timeScale = 1;
		}

		public static void Frame()
		{
			s_Frame++;
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> scripts = Live<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in scripts.Where(b => !b.m_Awoken))
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			foreach (MonoBehaviour b in scripts.Where(b => b.enabled && !b.m_Started))
			{
				b.m_Started = true;
				Send(b, "Start");
			}
			Call(scripts, "FixedUpdate");
			PhysicsStep();
			Call(scripts, "Update");
			foreach (Animator a in Live<Animator>().Where(a => a.enabled))
				a.Step();
			foreach (AI.NavMeshAgent a in Live<AI.NavMeshAgent>().Where(a => a.enabled))
				a.Step();
			foreach (Coroutine c in s_Coroutines.ToList())
			{
				if (!c.m_Owner.gameObject.activeInHierarchy)
					s_Coroutines.Remove(c);
				else
					try { if (c.Step()) s_Coroutines.Remove(c); }
					catch (System.Exception e) { s_Coroutines.Remove(c); Debug.LogException(e); }
			}
			Call(scripts, "LateUpdate");
		}

		internal static IEnumerable<T> Live<T>() => s_Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.OfType<T>());

		static void Call(List<MonoBehaviour> scripts, string message)
		{
			foreach (MonoBehaviour b in scripts.Where(b => b.m_Started && b.enabled && b.gameObject.activeInHierarchy))
				Send(b, message);
		}

		/// <summary>Rigidbodies move by their velocity; a trigger's scripts hear of each entry.</summary>
		static void PhysicsStep()
		{
			List<Rigidbody> bodies = Live<Rigidbody>().ToList();
			foreach (Rigidbody r in bodies)
				r.transform.position += r.velocity * Time.deltaTime;
			HashSet<(Collider, Rigidbody)> inside = new HashSet<(Collider, Rigidbody)>();
			foreach (Collider c in Live<Collider>().Where(c => c.enabled && c.isTrigger).ToList())
				foreach (Rigidbody r in bodies)
					if (c.Contains(r.transform.position) && inside.Add((c, r)) && !s_Inside.Contains((c, r)))
						foreach (Component script in c.gameObject.m_Components.OfType<MonoBehaviour>().ToList())
							Send(script, "OnTriggerEnter", r.GetComponent<Collider>());
			s_Inside = inside;
		}

		/// <summary>Calls a message method found by name, private ones too; what it throws is logged.</summary>
		internal static void Send(Component target, string message, object argument = null)
		{
			if (!s_Methods.TryGetValue((target.GetType(), message), out MethodInfo method))
				s_Methods[(target.GetType(), message)] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
}
