using System;

[Serializable]
public class _gameSetupController : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Instantiates one tileset, chosen at random from the list on this object; the tileset's map
	/// generator builds the level when it starts.
	/// </summary>
	public virtual void Start()
	{
		_tileset_list tilesetList = gameObject.GetComponent<_tileset_list>();
		UnityEngine.Object.Instantiate(tilesetList.tilesets[UnityEngine.Random.Range(0, tilesetList.tilesets.Length)]);
	}
}
