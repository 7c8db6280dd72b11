/*
 * Plays named sound clips through one shared static AudioSource. Start takes the AudioSource from
 * the same GameObject and builds the name-to-clip table once, so Play works only after Start has
 * run.
 */
using System.Collections.Generic;
using UnityEngine;

class AudioManager : MonoBehaviour
{
    private static Dictionary<string, AudioClip> audioClips;
    private static List<AudioClip> list;
    private static AudioSource audioSource;

    public void Start()
    {
        audioSource = GetComponent<AudioSource>();

        Initialize();
    }

    public static void Initialize()
    {
        // Later calls keep the first table.
        if (audioClips != null)
            return;
        
        audioClips = new Dictionary<string, AudioClip>();

       AudioClip[] audios = Resources.FindObjectsOfTypeAll<AudioClip>();
        foreach (AudioClip audio in audios)
        {
            // Dictionary.Add throws if two loaded clips share a name.
            audioClips.Add(audio.name, audio);
        }
    }

    public static void Play(string name)
    {
        audioSource.clip = audioClips[name];
        audioSource.Play();
    }
}
