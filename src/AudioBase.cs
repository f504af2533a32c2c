using UnityEngine;

public class AudioBase : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Relies on AudioManager's Awake having already created the AudioSource for each sound.
        AudioManager.Instance.PlaySound("AmbientNature", true);
	}
}
