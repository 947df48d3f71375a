using System;
using Boo.Lang.Runtime;

/// <summary>
/// Key pickup that takes its colour from the material list in the game settings and gives each
/// player a component named after that colour.
/// </summary>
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
		UnityEngine.Material material1 = default(UnityEngine.Material);
		UnityEngine.Transform transform1 = default(UnityEngine.Transform);
		// An empty list is filled from the settings on the "Game Manager" object and the call is
		// retried once the list is filled.
		if (materials.Length == 0) 
		{
			setMaterials();
			setColor(colorName);
		}
		else 
		{
			material1 = null;
			int num1 = default(int);
			num1 = 0;
			UnityEngine.Material[] materialArray1 = default(UnityEngine.Material[]);
			materialArray1 = materials;
			int num2 = default(int);
			// When several materials share the name, the last match wins; with no match the
			// material stays null and the light colour read below fails.
			for (num2 = materialArray1.Length; num1 < num2; num1++) if (materialArray1[num1].name == colorName)
			{
				keyColorName = colorName;
				material1 = materialArray1[num1];
			}
			int num3 = default(int);
			num3 = 0;
			UnityEngine.Transform[] transformArray1 = default(UnityEngine.Transform[]);
			transformArray1 = keysCubes;
			for (; num3 < transformArray1.Length; num3++)
			{
				transform1 = transformArray1[num3];
				transform1.renderer.material = material1;
			}
			keyLight.color = material1.color;
		}
	}
	public virtual void OnTriggerEnter(UnityEngine.Collider collider)
	{
		if (collider.gameObject.layer == UnityEngine.LayerMask.NameToLayer("Player")) 
		{
			gameSettings = (gameSettingsScript)UnityEngine.GameObject.Find("Game Manager").GetComponent("gameSettingsScript");
			int num1 = default(int);
			num1 = 1;
			// Players are looked up by name from "Player1" to "Player<playerNumber>", so each one
			// must exist under that exact name.
			while (num1 <= gameSettings.playerNumber)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition("Player", num1));
				UnityEngine.GameObject.Find(RuntimeServices.op_Addition("Player", num1)).AddComponent(RuntimeServices.op_Addition(keyColorName, " key"));
				++num1;
			}
			// The key is destroyed after one player touch, so every player receives it at the same
			// moment.
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
