// Stand-in for Unity's value types and small services, written from what the scripts call: Vector3,
// Quaternion, Color, Random, Debug, LayerMask and WaitForSeconds. This is not Unity.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		// Degrees, applied about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360, hy = y * Math.PI / 360, hz = z * Math.PI / 360;
			double sx = Math.Sin(hx), cx = Math.Cos(hx), sy = Math.Sin(hy), cy = Math.Cos(hy), sz = Math.Sin(hz), cz = Math.Cos(hz);
			return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
		}

		// The inverse of Euler, each angle in [0, 360); a quaternion that is not of unit length is read
		// as the rotation it scales.
		internal Vector3 ToEuler()
		{
			double norm = w * w + x * x + y * y + z * z;
			double ax = Math.Asin(Math.Clamp(2 * (w * x - y * z) / norm, -1, 1));
			double ay = Math.Atan2(2 * (x * z + w * y), w * w - x * x - y * y + z * z);
			double az = Math.Atan2(2 * (x * y + w * z), w * w - x * x + y * y - z * z);
			return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
		}

		private static float Degrees(double radians) { return (float)((radians * 180 / Math.PI % 360 + 360) % 360); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		// Setting the seed repeats the run.
		public static int seed { set { generator = new System.Random(value); } }

		// The maximum is excluded; an empty range gives the minimum.
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		public static float value { get { return (float)generator.NextDouble(); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class LayerMask
	{
		private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water" };

		// The project's own layers, from 8 up, as its settings name them.
		public static string[] userLayers = new string[0];

		public static int NameToLayer(string layerName)
		{
			int index = Array.IndexOf(builtIn, layerName);
			if (index >= 0) return index;
			index = Array.IndexOf(userLayers, layerName);
			return index < 0 ? -1 : 8 + index;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
