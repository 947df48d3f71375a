// Stand-in for Unity's Transform, written from what the scripts call: a world position that is the
// parent's plus a local offset, a rotation, and the children. This is not Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);
		private Vector3 localPosition;
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.ToEuler(); }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// This transform and all below it.
		internal IEnumerable<Transform> Walk() { return new[] { this }.Concat(children.ToArray().SelectMany(c => c.Walk())); }
	}
}
