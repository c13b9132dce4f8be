// Stand-in for the Unity engine: only what the scripts call, plus the host's side
// (Object.Frame, Object.NewScene), with which the example and the tests play the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<(MonoBehaviour owner, IEnumerator body, float due)> routines = new ();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
		static float time;

		public static void print (object message)
		{
			Console.WriteLine (message);
		}

		public static T FindObjectOfType<T> ()
		{
			return scene.Where (g => g.activeSelf).SelectMany (g => g.components).OfType<T> ().FirstOrDefault ();
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// In this stub, copies are always active and no Awake runs on them. Unity keeps the
			// original's active state and calls Awake on the scripts of an active clone.
			GameObject source = (GameObject)original, copy = new GameObject (source.name + "(Clone)");
			foreach (Component c in source.components) {
				Component clone = (Component)c.MemberwiseClone ();
				clone.gameObject = copy;
				copy.components.Add (clone);
			}
			copy.transform.position = position;
			copy.transform.eulerAngles = rotation.eulerAngles;
			return copy;
		}

		/// <summary>
		/// Removes the object from the scene at once and calls no OnDestroy. Unity destroys it only
		/// after the current update loop and calls OnDestroy on its scripts.
		/// </summary>
		public static void Destroy (Object obj)
		{
			scene.Remove ((GameObject)obj);
		}

		internal static object Call (MonoBehaviour b, string method)
		{
			return b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, null);
		}

		/// <summary>
		/// Each call runs Update and FixedUpdate exactly once per active behaviour, whatever the
		/// step, and then resumes any waits that are due. Unity runs FixedUpdate at its own fixed
		/// rate, zero or several times per frame.
		/// </summary>
		public static void Frame (float seconds)
		{
			time += seconds;
			foreach (MonoBehaviour b in scene.ToList ().SelectMany (g => g.components).OfType<MonoBehaviour> ()) {
				if (!b.gameObject.activeSelf)
					continue;
				if (started.Add (b))
					Call (b, "Start");
				Call (b, "Update");
				Call (b, "FixedUpdate");
			}
			foreach (var r in routines.ToList ()) {
				if (r.due <= time + 0.001f && routines.Remove (r))
					Step (r.owner, r.body);
			}
		}

		public static void NewScene ()
		{
			scene.Clear ();
			routines.Clear ();
			started.Clear ();
		}

		internal static void Step (MonoBehaviour owner, IEnumerator body)
		{
			if (body.MoveNext ())
				routines.Add ((owner, body, time + ((body.Current as WaitForSeconds)?.seconds ?? 0)));
		}
	}

	public class GameObject : Object
	{
		public string tag;
		public bool activeSelf { get; private set; } = true;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add (this);
		}

		public void SetActive (bool value)
		{
			if (activeSelf && !value) {
				foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ())
					Call (b, "OnDisable");
				routines.RemoveAll (r => r.owner.gameObject == this);
			}
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public static GameObject Find (string name)
		{
			return scene.Find (g => g.activeSelf && g.name == name);
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return scene.Find (g => g.activeSelf && g.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		public Vector3 position, eulerAngles;
		public Transform parent;

		public Transform Find (string name)
		{
			return scene.Find (g => g.transform.parent == this && g.name == name)?.transform;
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine (string methodName)
		{
			Step (this, (IEnumerator)Call (this, methodName));
		}
	}

	public record struct Vector3 (float x, float y, float z);

	public record struct Quaternion (Vector3 eulerAngles)
	{
		public static Quaternion Euler (Vector3 euler)
		{
			return new Quaternion (euler);
		}
	}

	public record struct Color (float r, float g, float b);

	public record WaitForSeconds (float seconds);

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static string GetString (string key)
		{
			return prefs.GetValueOrDefault (key, "") as string;
		}

		public static void SetString (string key, string value)
		{
			prefs [key] = value;
		}

		public static int GetInt (string key)
		{
			return (int)prefs.GetValueOrDefault (key, 0);
		}

		public static void SetInt (string key, int value)
		{
			prefs [key] = value;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		public static void LoadLevel (string name)
		{
			Console.WriteLine ("LoadLevel " + name);
			loadedLevelName = name;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color;
	}

	public class Image : MonoBehaviour
	{
	}

	public class Button : MonoBehaviour
	{
		public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent ();
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		Action calls;

		public void AddListener (Action call)
		{
			calls += call;
		}

		public void Invoke ()
		{
			calls?.Invoke ();
		}
	}
}
