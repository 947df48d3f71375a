using System;
using UnityEngine;

/// <summary>
/// Added to each "Room N" by MapGeneratorScript.renderModel; shows, hides and recolours the room.
/// </summary>
[Serializable]
public class RoomControllerScript : MonoBehaviour
{
	public virtual void hideRoom()
	{
		foreach (Renderer tileRenderer in gameObject.GetComponentsInChildren<Renderer>())
		{
			tileRenderer.enabled = false;
		}
	}
	public virtual void showRoom()
	{
		foreach (Renderer tileRenderer in gameObject.GetComponentsInChildren<Renderer>())
		{
			tileRenderer.enabled = true;
		}
	}
	/// <summary>
	/// Gives the room's floor tiles one new random colour, each on its own copy of the material.
	/// </summary>
	public virtual void changeRoomColour()
	{
		Color colour = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
		foreach (Renderer tileRenderer in gameObject.GetComponentsInChildren<Renderer>())
		{
			if (tileRenderer.gameObject.layer == LayerMask.NameToLayer("Floor"))
			{
				tileRenderer.material.color = colour;
			}
		}
	}
}
