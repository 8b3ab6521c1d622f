/*
 * Keeps one persistent audio object that gives each configured Sound its own AudioSource and plays
 * sounds by name. Other scripts find it with FindObjectOfType and call PlaySound or StopPlaying,
 * and Start plays the "Theme" entry.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public Sound[] _sounds;

    public static AudioManager _instance;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else 
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
        
        foreach (var sound in _sounds)
        {
            // A separate AudioSource for each Sound lets several sounds play at once, each with
            // its own loop setting.
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.loop = sound.loop; 
        }
    }

    void Start()
    {
        PlaySound("Theme");
    }

    public void PlaySound(string name)
    {
        Sound sound = Array.Find(_sounds,sound => sound.name == name);
        
        // Sound.clip is an array, and integer Random.Range excludes the upper bound, so with 3
        // clips i is 0, 1 or 2.
        int i = UnityEngine.Random.Range(0, sound.clip.Length);
        
        sound.source.clip = sound.clip[i];
        
        sound.source.Play();
    }

    public void StopPlaying(string sound)
    {
        Sound _sound = Array.Find(_sounds, item => item.name == sound);

        if (_sound == null)
        {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }
        _sound.source.Stop();
    }
}
