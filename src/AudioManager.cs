/*
 * Plays named sounds that are configured in the inspector, from one manager component. Awake gives
 * each Sound its own AudioSource and copies the clip, volume, pitch and loop settings onto it.
 * PlaySound then finds a Sound by name, may pick a random pitch, sets looping from its argument,
 * starts playback and fades the volume in from zero over five seconds. The Sounds list must be
 * filled before Awake runs, because a Sound added later has no source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager> {

    public List<Sound> Sounds = new List<Sound>();

    void Awake() {
        foreach (Sound _sound in Sounds) {
            _sound.source = gameObject.AddComponent<AudioSource>();
            _sound.source.clip = _sound.clip;
            _sound.source.volume = _sound.volume;
            _sound.source.pitch = _sound.pitch;
            _sound.source.loop = _sound.loop;
        }
    }

    /// <summary>
    /// The name must match exactly, and the first matching entry wins. If no entry matches, a
    /// warning is logged and nothing plays.
    /// </summary>
    public void PlaySound(string name, bool _loop) {
        Sound _sound = Sounds.Find(sound => sound.name == name);

        if (_sound == null) {
            Debug.LogWarning("One or more of the sounds do not exist...");
            return;
        }

        if (_sound.randomPitch) {
            // The random pitch is also written back to the Sound's stored pitch, so that value
            // changes with each play.
            _sound.source.pitch = _sound.pitch = Random.Range(_sound.minPitch, _sound.maxPitch);
        }
        _sound.source.loop = _loop;

        _sound.source.Play();

        StartCoroutine(AudioFadeIn(_sound, 0, _sound.volume, 5f));
    }

    /// <summary>
    /// Raises the volume linearly from _min to _max over _rate seconds, one step per frame. With
    /// volume 0.8 and a rate of 5, the volume is 0.4 after 2.5 seconds.
    /// </summary>
    IEnumerator AudioFadeIn(Sound _sound, float _min, float _max, float _rate) {
        _sound.source.volume = 0;

        for (float i = 0; i < _rate; i += Time.deltaTime) {
            _sound.source.volume = Mathf.Lerp(_min, _max, i / _rate);

            yield return new WaitForEndOfFrame();
        }
    }
}


[System.Serializable]
public class Sound {
    public string name;

    public AudioClip clip;

    [Range(0.0f, 1.0f)]
    public float volume;

    [Range(0.1f, 3f)]
    public float pitch;

    public bool randomPitch;
    public float minPitch;
    public float maxPitch;
    public bool loop;

    [HideInInspector]
    public AudioSource source;
}
