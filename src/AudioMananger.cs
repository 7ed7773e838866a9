using UnityEngine;

public class AudioMananger : MonoBehaviour
{
    public SoundParameters sfxFire;
    public SoundParameters sfxFireball;
    public SoundParameters sfxReload;

    /// <summary>
    /// Plays the sound's own AudioSource at its volume and a random pitch in its range.
    /// </summary>
    public void Play(SoundParameters sound)
    {
        AudioSource aud = sound.GetComponent<AudioSource>();
        aud.volume = sound.volume;
        aud.pitch = Random.Range(sound.lowPitch, sound.highPitch);
        aud.Play();
    }
}
