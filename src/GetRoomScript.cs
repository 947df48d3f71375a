/*
 * A component whose Start and Update callbacks have empty bodies.
 */
using System;

[Serializable]
public class GetRoomScript : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
	}
	public virtual void Update()
	{
	}
}
