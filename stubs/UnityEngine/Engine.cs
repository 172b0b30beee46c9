// Stand-in for the engine's own part (UnityEngine), not the engine: time, and the messages that
// the engine calls on the scripts of a scene, by name and in the engine's order. Before a script's
// first frame: Awake, then Main (the setup that converted scripts keep in a method of that name),
// then Start. Each frame: the FixedUpdate steps that fall due (each followed by the trigger
// messages of colliders whose bounds overlap a trigger's), Update, the Invoke calls that fall due,
// LateUpdate and OnGUI. There is no physics simulation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, fixedDeltaTime, time, timeScale;
		static Time() { Reset(); }
		internal static void Reset()
		{
			deltaTime = 0;
			fixedDeltaTime = 0.02F;
			time = 0;
			timeScale = 1;
		}
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> running = new List<MonoBehaviour>();
		static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		static HashSet<Tuple<Collider, Collider>> inTriggers = new HashSet<Tuple<Collider, Collider>>();
		static float fixedTime;

		/// <summary>Runs one frame that lasts the given seconds of real time.</summary>
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			while (pending.Count > 0)
			{
				MonoBehaviour[] starting = pending.ToArray();
				pending.Clear();
				foreach (string message in new[] { "Awake", "Main", "Start" })
					foreach (MonoBehaviour b in starting)
						Call(b, message);
				running.AddRange(starting);
			}
			float frameDelta = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			while (fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
				Triggers();
			}
			Time.deltaTime = frameDelta;
			Send("Update");
			foreach (var due in invokes.Where(i => i.Item3 <= Time.time).ToArray())
			{
				invokes.Remove(due);
				if (due.Item1)
					Call(due.Item1, due.Item2);
			}
			Send("LateUpdate");
			Send("OnGUI");
			GUI.click = null;
			Input.EndFrame();
		}

		/// <summary>A new run of the player: an empty scene, time from zero and the device as new.
		/// The saved PlayerPrefs stay, as they do on a device.</summary>
		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray())
				Destroy(o);
			pending.Clear();
			running.Clear();
			invokes.Clear();
			inTriggers.Clear();
			fixedTime = 0;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
		}

		internal static void Added(MonoBehaviour b)
		{
			// The engine's serializer leaves a script's public arrays empty, not null.
			foreach (FieldInfo f in b.GetType().GetFields())
				if (f.FieldType.IsArray && !f.IsInitOnly && f.GetValue(b) == null)
					f.SetValue(b, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			pending.Add(b);
		}

		internal static void Invoke(MonoBehaviour b, string methodName, float delay)
		{
			invokes.Add(Tuple.Create(b, methodName, Time.time + delay));
		}

		internal static void Send(string message)
		{
			running.RemoveAll(b => !b);
			foreach (MonoBehaviour b in running.ToArray())
				if (b && b.enabled)
					Call(b, message);
		}

		// Calls a script's method by name, public or not, with the argument when it takes one.
		internal static void Call(object target, string name, object argument = null)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				if (m != null)
				{
					try
					{
						m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
					}
					catch (TargetInvocationException e)
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return;
				}
			}
		}

		internal static IEnumerable<Collider> Colliders()
		{
			return objects.SelectMany(o => o.components).OfType<Collider>().ToArray();
		}

		// OnTriggerStay goes to a trigger each step that another body's collider overlaps it,
		// OnTriggerExit once it no longer does.
		static void Triggers()
		{
			var now = new HashSet<Tuple<Collider, Collider>>();
			IEnumerable<Collider> all = Colliders();
			foreach (Collider trigger in all.Where(c => c.isTrigger))
				foreach (Collider other in all)
					if (!other.isTrigger && other.attachedRigidbody != null && trigger.bounds.Intersects(other.bounds))
					{
						now.Add(Tuple.Create(trigger, other));
						trigger.gameObject.SendMessage("OnTriggerStay", other);
					}
			foreach (var left in inTriggers.Where(p => !now.Contains(p) && p.Item1 && p.Item2))
				left.Item1.gameObject.SendMessage("OnTriggerExit", left.Item2);
			inTriggers = now;
		}

		internal static void Destroy(Object o)
		{
			if (!o)
				return;
			o.destroyed = true;
			GameObject g = o as GameObject;
			if (!ReferenceEquals(g, null))
			{
				objects.Remove(g);
				if (g.transform.parent != null)
					g.transform.parent.children.Remove(g.transform);
				foreach (Transform child in g.transform.children.ToArray())
					Destroy(child.gameObject);
				foreach (Component c in g.components)
					c.destroyed = true;
			}
			else
				((Component)o).gameObject.components.Remove((Component)o);
		}
	}
}
