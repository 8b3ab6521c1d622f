/*
 * Inspector-editable settings for one named sound, plus the runtime AudioSource that plays it.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    
    public AudioClip[] clip;
    
    [Range (0f, 1f)]
    public float volume;
    
    [Range (.1f, 3f)]
    public float pitch;

    public bool loop;

    [HideInInspector]
    public AudioSource source;
}
