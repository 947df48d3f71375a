/*
 * Holds a public array of tileset game objects.
 */
using System;

[Serializable]
public class _tileset_list : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject[] tilesets;
}
