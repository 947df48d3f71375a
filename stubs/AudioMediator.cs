// Stand-in for the sound system behind the "Audio Mediator" object, which can't be had here: it plays
// nothing and logs each event it receives.
[System.Serializable]
public class AudioMediator : UnityEngine.MonoBehaviour
{
	public virtual void triggerAudioEvent(string eventName)
	{
		UnityEngine.Debug.Log("Audio event: " + eventName);
	}
}
