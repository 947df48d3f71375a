// Stand-in for Unity's UnityScript runtime (UnityScript.Lang and Boo.Lang.Runtime), written from what the
// decompiled scripts call. This is not Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	// UnityScript's growable array of any values.
	public class Array : IEnumerable
	{
		private readonly List<object> items;

		public Array(params object[] items) { this.items = new List<object>(items); }

		public int length { get { return items.Count; } }

		public object this[int index] { get { return items[index]; } set { items[index] = value; } }

		public void Push(object value) { items.Add(value); }

		public void Remove(object value) { items.RemoveAll(item => Equals(item, value)); }

		public void Clear() { items.Clear(); }

		public void Reverse() { items.Reverse(); }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object collection) { return ((IEnumerable)collection).GetEnumerator(); }

		// Writes a loop variable back to the collection; the scripts hand back the very object they
		// read, so there is nothing to write.
		public static void Update(IEnumerator enumerator, object value) { }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string left, string right) { return left + right; }

		public static string op_Addition(string left, int right) { return left + right; }

		public static object Coerce(object value, System.Type type)
		{
			return type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type);
		}
	}
}
