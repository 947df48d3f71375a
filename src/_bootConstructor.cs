/*
 * On start, adds the _gameSetupController component to its own game object.
 */
using System;

[Serializable]
public class _bootConstructor : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
		gameObject.AddComponent("_gameSetupController");
	}
}
