using System;

/// <summary>
/// Settings on the "Game Manager" object: the key colours, found by material name, and how many
/// players there are.
/// </summary>
[Serializable]
public class gameSettingsScript : UnityEngine.MonoBehaviour
{
	public UnityEngine.Material[] materials;
	public int playerNumber;
}
