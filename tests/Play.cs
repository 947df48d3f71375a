using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is the stand-in's one static scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// Builds the example's scene with a seed, lets setUp change it, runs it and returns what it logged.
	public static string Scene(int seed, float seconds = 2, Action setUp = null)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			UnityEngine.Random.seed = seed;
			Example.BuildScene();
			setUp?.Invoke();
			Engine.Run(seconds);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	public static Transform[] Below(string name)
	{
		return GameObject.Find(name).GetComponentsInChildren<Transform>();
	}

	// The level's tiles by grid cell: the objects in the areas named after their map cell.
	public static ILookup<(int, int), Transform> Tiles()
	{
		return Below("Map").Where(t => t.parent != null && t.parent.name.StartsWith("Area ") && t.name.Contains("(Clone), "))
			.ToLookup(t => ((int)t.position.x, (int)t.position.z));
	}

	public static string Kind(Transform tile) { return tile.renderer.sharedMaterial.name; }
}
