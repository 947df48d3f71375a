// Stand-in for Unity: UnityEngine.Object, GameObject, Component and MonoBehaviour, written from what the
// scripts call. Objects live in the stand-in's scene (Engine); this is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only the bool conversion treats a destroyed object as gone; == compares references here,
	/// unlike Unity, whose overloaded == also reports a destroyed object as equal to null.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// False for null and for what Destroy has removed.
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, default(Quaternion)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		// Removed at the end of the frame.
		public static void Destroy(Object obj) { Engine.destroying.Add(obj); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public T AddComponent<T>() where T : Component { return (T)Add(typeof(T), null); }

		// A name that is no script class adds a plain component that carries the name.
		public Component AddComponent(string className)
		{
			Type type = Type.GetType(className + ", Assembly-CSharp", false);
			return type == null ? Add(typeof(Component), className) : Add(type, null);
		}

		internal Component Add(Type type, string plainName)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			component.plainName = plainName;
			components.Add(component);
			return component;
		}

		public Component GetComponent(string type) { return components.FirstOrDefault(c => (c.plainName ?? c.GetType().Name) == type); }

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return transform.Walk().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent) received |= Engine.Send(t.gameObject, methodName, null);
			if (!received) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g); }
	}

	public class Component : Object
	{
		internal string plainName;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }

		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		public void SendMessageUpwards(string methodName) { gameObject.SendMessageUpwards(methodName); }
	}

	public class MonoBehaviour : Component
	{
		public bool enabled = true;
		internal bool started;

		/// <summary>
		/// This stub returns nothing, unlike Unity, which returns a Coroutine object that can be
		/// yielded.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}
}
