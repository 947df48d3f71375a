/*
 * Holds an iteration count and an empty changeColor hook for rooms.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeRoomColorScript : MonoBehaviour
{
	public int iterationCount;
	public virtual void changeColor()
	{
	}
}
