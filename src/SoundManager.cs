using UnityEngine;

/// <summary>
/// Plays the clip of the given name from Resources: music replaces the playing clip, an effect plays
/// over it.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private AudioSource audioSource;

    public void Awake()
    {
        if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(string sound_name)
    {
        audioSource.clip = Resources.Load<AudioClip>(sound_name);
        audioSource.Play();
    }

    public void PlaySoundEffect(string sound_name)
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>(sound_name));
    }
}
