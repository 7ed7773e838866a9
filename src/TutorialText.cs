/*
 * When the Player-tagged collider enters this trigger, swaps the far objects for the close objects
 * and plays the attached sound at a random pitch of 0.85 to 1.15. It swaps back on exit only when
 * hideOnExit is set.
 */
using UnityEngine;


public class TutorialText : MonoBehaviour
{
    private PlayerController pc;
    public GameObject closeObjects;
    public GameObject farObjects;
    private AudioSource aud;
    public bool hideOnExit = false;

    void Start()
    {
        pc = GameObject.Find("Player").GetComponent<PlayerController>();
        aud = GetComponent<AudioSource>();

    }

    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // Skipped while the close objects are already shown, so re-entering does not replay the
        // sound.
        if( other.CompareTag("Player") && !closeObjects.activeSelf)
        {
            showCloseObjects(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!hideOnExit)
        {
            return;
        }
        if (other.CompareTag("Player"))
        {
            showCloseObjects(false);
        }
    }

    private void showCloseObjects(bool b)
    {
        closeObjects.SetActive(b);
        farObjects.SetActive(!b);
        if(b && aud != null)
        {
            aud.pitch = Random.Range(0.85f, 1.15f);
            aud.Play();
        }
    }
}
