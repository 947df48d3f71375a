// Stand-in for Unity's player: the scene, the frame loop on simulated time, messages and coroutines,
// trigger events from overlapping collider boxes, Instantiate and Destroy, and a text screen of what
// Camera.main sees. Only the example and the tests call it directly; this is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		public const float deltaTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroying = new List<Object>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		private static int frame;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
		}

		private static float time { get { return frame * deltaTime; } }

		// Empties the scene, for a new one to be built.
		public static void Reset()
		{
			objects.Clear();
			destroying.Clear();
			routines.Clear();
			touching.Clear();
			frame = 0;
		}

		// Makes a built object a prefab: out of the scene, never started, cloned by Instantiate.
		public static void KeepOut(GameObject prefab)
		{
			foreach (Transform t in prefab.transform.Walk()) objects.Remove(t.gameObject);
		}

		public static void Run(float seconds)
		{
			for (int frames = (int)Math.Round(seconds / deltaTime); frames > 0; frames--)
			{
				frame++;
				List<MonoBehaviour> fresh;
				while ((fresh = All<MonoBehaviour>().Where(s => !s.started).ToList()).Count > 0)
				{
					foreach (MonoBehaviour script in fresh)
					{
						script.started = true;
						Invoke(script, "Start", null);
					}
				}
				Triggers();
				foreach (MonoBehaviour script in All<MonoBehaviour>()) if (script.enabled) Invoke(script, "Update", null);
				foreach (Routine routine in routines.Where(r => r.resumeAt <= time + deltaTime / 2).ToList())
				{
					routines.Remove(routine);
					if (routine.owner) Step(routine);
				}
				DestroyPending();
			}
		}

		// The components of that type in the scene, listed once so that scripts may change the scene.
		private static List<T> All<T>() { return objects.SelectMany(g => g.components.OfType<T>()).ToList(); }

		// Calls the method of that name, with no parameter or one, on each script of the object; a method
		// that returns IEnumerator runs as a coroutine. An exception is logged and the sender goes on.
		internal static bool Send(GameObject target, string methodName, object value)
		{
			bool received = false;
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList()) received |= Invoke(script, methodName, value);
			return received;
		}

		private static bool Invoke(MonoBehaviour script, string methodName, object value)
		{
			MethodInfo method = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine) script.StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}

		// Runs at once up to the first yield.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Step(new Routine { owner = owner, body = body });
		}

		private static void Step(Routine routine)
		{
			try
			{
				if (!routine.body.MoveNext()) return;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.resumeAt = time + (wait == null ? deltaTime : wait.seconds);
			routines.Add(routine);
		}

		private static void Triggers()
		{
			List<Collider> colliders = All<Collider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));
			foreach ((Collider a, Collider b) in now.Except(touching))
			{
				Send(a.gameObject, "OnTriggerEnter", b);
				Send(b.gameObject, "OnTriggerEnter", a);
			}
			foreach ((Collider a, Collider b) in touching.Except(now).Where(pair => pair.Item1 && pair.Item2))
			{
				Send(a.gameObject, "OnTriggerExit", b);
				Send(b.gameObject, "OnTriggerExit", a);
			}
			touching = now;
		}

		private static void DestroyPending()
		{
			foreach (Object target in destroying.ToList())
			{
				if (target is GameObject gameObject)
				{
					foreach (Transform t in gameObject.transform.Walk().ToList())
					{
						objects.Remove(t.gameObject);
						t.gameObject.destroyed = true;
						t.gameObject.components.ForEach(c => c.destroyed = true);
					}
					gameObject.transform.parent = null;
				}
				else if (target is Component component)
				{
					component.gameObject.components.Remove(component);
				}
				target.destroyed = true;
			}
			destroying.Clear();
		}

		// Clones the whole hierarchy: each component is a new instance whose public fields are copied,
		// with references into the hierarchy pointing to their clones and arrays copied.
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
			GameObject root = CloneHierarchy(source, null, clones);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in clones.Where(p => p.Key is Component))
			{
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), clones));
			}
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation;
			}
			return clones[original];
		}

		private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> clones)
		{
			GameObject copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			clones[source] = copy;
			foreach (Component component in source.components)
				clones[component] = component is Transform ? copy.transform : copy.Add(component.GetType(), component.plainName);
			copy.transform.parent = parent;
			copy.transform.position = source.transform.position;
			foreach (Transform child in source.transform) CloneHierarchy(child.gameObject, copy.transform, clones);
			return copy;
		}

		private static object Remap(object value, Dictionary<Object, Object> clones)
		{
			if (value is System.Array array)
			{
				System.Array copy = (System.Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), clones), i);
				return copy;
			}
			return value is Object obj && clones.TryGetValue(obj, out Object clone) ? clone : value;
		}

		// What Camera.main sees looking straight down: a character a world unit within orthographicSize
		// of it, the first letter of the material of the highest enabled renderer there, north at the top.
		public static string Screen()
		{
			Camera camera = Camera.main;
			int size = (int)camera.orthographicSize;
			int centreX = (int)Math.Round(camera.transform.position.x), centreZ = (int)Math.Round(camera.transform.position.z);
			Dictionary<(int, int), Renderer> top = new Dictionary<(int, int), Renderer>();
			foreach (Renderer renderer in All<Renderer>().Where(r => r.enabled))
			{
				Vector3 at = renderer.transform.position;
				(int, int) cell = ((int)Math.Round(at.x), (int)Math.Round(at.z));
				if (!top.TryGetValue(cell, out Renderer below) || at.y > below.transform.position.y) top[cell] = renderer;
			}
			StringBuilder screen = new StringBuilder();
			for (int z = centreZ + size; z >= centreZ - size; z--)
			{
				for (int x = centreX - size; x <= centreX + size; x++)
					screen.Append(top.TryGetValue((x, z), out Renderer shown) ? shown.sharedMaterial.name[0] : ' ');
				screen.AppendLine();
			}
			return screen.ToString();
		}
	}
}
