// Stand-in for Unity's built-in components and materials, written from what the scripts call: Renderer,
// Material, Light, Camera and a box Collider. Nothing is drawn or simulated here; this is not Unity.
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		private bool ownMaterial;

		// The first read gives this renderer its own copy, so changing it leaves the shared one alone.
		public Material material
		{
			get
			{
				if (!ownMaterial) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = false;
			}
		}
	}

	public class Light : Component
	{
		public Color color;
	}

	public class Camera : Component
	{
		public float orthographicSize;

		// The camera on the object tagged MainCamera.
		public static Camera main
		{
			get { return Engine.objects.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c); }
		}
	}

	// A box of the given size centred on the object, its sides along the world axes.
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(Collider other)
		{
			Vector3 gap = transform.position - other.transform.position;
			return System.Math.Abs(gap.x) * 2 < size.x + other.size.x && System.Math.Abs(gap.y) * 2 < size.y + other.size.y
				&& System.Math.Abs(gap.z) * 2 < size.z + other.size.z;
		}
	}
}
