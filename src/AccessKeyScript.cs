/*
 * Turns an object into a coloured key pickup. setColor finds the named material among those held
 * by the Game Manager's gameSettingsScript, paints each keysCubes renderer and tints keyLight with
 * it, and remembers the name. A Player-layer trigger entry then gives every numbered player a
 * component named from that colour plus " key", and destroys the pickup.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class AccessKeyScript : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform[] keysCubes;
	public UnityEngine.Light keyLight;
	public UnityEngine.Material[] materials;
	private gameSettingsScript gameSettings;
	private string keyColorName;
	public virtual void setMaterials()
	{
		gameSettings = (gameSettingsScript)UnityEngine.GameObject.Find("Game Manager").GetComponent("gameSettingsScript");
		materials = gameSettings.materials;
	}
	public virtual void setColor(string colorName)
	{
		if (materials.Length == 0) 
		{
			setMaterials();
			setColor(colorName);
		}
		else 
		{
			UnityEngine.Material keyMaterial = null;
			for (int i = 0; i < materials.Length; i++)
			{
				// The loop has no break, so when several materials share the name, the last match
				// wins.
				if (materials[i].name == colorName)
				{
					keyColorName = colorName;
					keyMaterial = materials[i];
				}
			}
			foreach (UnityEngine.Transform keyCube in keysCubes)
			{
				keyCube.renderer.material = keyMaterial;
			}
			keyLight.color = keyMaterial.color;
		}
	}
	public virtual void OnTriggerEnter(UnityEngine.Collider collider)
	{
		if (collider.gameObject.layer == UnityEngine.LayerMask.NameToLayer("Player")) 
		{
			gameSettings = (gameSettingsScript)UnityEngine.GameObject.Find("Game Manager").GetComponent("gameSettingsScript");
			int playerIndex = 1;
			// Players are found by name from Player1 up to Player{playerNumber}, e.g. playerNumber
			// 2 reaches Player1 and Player2.
			while (playerIndex <= gameSettings.playerNumber)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition("Player", playerIndex));
				UnityEngine.GameObject.Find(RuntimeServices.op_Addition("Player", playerIndex)).AddComponent(RuntimeServices.op_Addition(keyColorName, " key"));
				++playerIndex;
			}
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
