/*
 * Plays character voice blips for dialogue: PlaySound picks a random clip from the active set on a
 * counted schedule, and the Yarn command pickChar chooses which clip set and spacing are active.
 */
using UnityEngine;
using System.Linq;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using Yarn.Unity;

public class VoiceTalker : MonoBehaviour
{
    public int lettersBetweenSound = 1;
    private int counter = 0;
    
    //sounds and speeds linked to each character in arrays in inspector. randomly chooses a sound from array to play, chooses speed from array too
    public AudioClip[] voiceSounds;
    public int[] voiceSpeeds;

    //what each diff character sounds like
    public AudioClip[] skeleSounds;
    public AudioClip[] slimeSounds;
    public AudioClip[] narratorSounds;
    public AudioClip[] darkOneSounds;
    public AudioSource aud;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        Cursor.lockState = CursorLockMode.None;
    }

    void Update()
    {
        
    }

    public void PlaySound()
    {
        if(voiceSounds.Length == 0)
        {
            return;
        }
        // The counter cycles from 0 up to lettersBetweenSound, and only a call that finds it at 0
        // plays; with lettersBetweenSound 3, calls 1 and 4 play, and with 1 every other call
        // plays.
        if(counter == 0)
        {
            AudioClip randomSound = voiceSounds[Random.Range(0, voiceSounds.Length)];
            aud.clip = randomSound;
            aud.Play();
            counter++;
        }
        else
        {
            counter++;
            if (counter >= lettersBetweenSound)
            {
                counter = 0;
            }
        }
    }

    [YarnCommand("pickChar")]
    public void PickCharacterVoice(int num)
    {
        Debug.Log("Picking voice " + num);
        counter = 0;
        // num indexes voiceSpeeds directly; values 0 to 3 also swap the clip set, and any other
        // value keeps the previous clips. Resetting counter makes the next PlaySound call audible.
        lettersBetweenSound = voiceSpeeds[num];
        if (num == 0)
        {
            voiceSounds = skeleSounds;
        }
        if (num == 1)
        {
            voiceSounds = slimeSounds;
        }
        if (num == 2)
        {
            voiceSounds = narratorSounds;
        }
        if (num == 3)
        {
            voiceSounds = darkOneSounds;
        }
    }
    
}
