using System;
using UnityEngine;

/// <summary>
/// On "Main Camera": once sent setTarget, keeps the camera over Player1 at its own height.
/// </summary>
[Serializable]
public class CameraFollowScript : MonoBehaviour
{
	private Transform target;
	public virtual void setTarget()
	{
		target = GameObject.Find("Player1").transform;
	}
	public virtual void Update()
	{
		if (target)
		{
			Vector3 cameraPosition = transform.position;
			cameraPosition.x = target.position.x;
			cameraPosition.z = target.position.z;
			transform.position = cameraPosition;
		}
	}
}
