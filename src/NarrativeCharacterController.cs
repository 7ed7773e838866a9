/*
 * Moves a dialogue character between three spot transforms and drives its Animator's "moving" and
 * "talking" bools, with methods exposed as Yarn commands for dialogue scripts. Move starts the leg
 * to spot1; Update then, on arrival, sends it on toward spot2 when entering or spot0 otherwise,
 * stopping each leg on reaching its spot. SetTalking registers or clears this character on the
 * shared CharacterAnimationStopper. Other commands toggle a portal object and save or read a name
 * in PlayerPrefs.
 */
using UnityEngine;
using Yarn.Unity;

public class NarrativeCharacterController : MonoBehaviour
{
    public float speed = 5f;
    public Animator anim;
    public CharacterAnimationStopper cas;
    public bool isCurrentSpeaker;
    public bool isMoving0;
    public bool isMoving1;
    public bool isMoving2;
    public bool entering;
    public Transform spot0;
    public Transform spot1;
    public Transform spot2;
    public GameObject portal;
    // Start is called before the first frame update
    void Start()
    {
        // Any exception from either lookup is caught and ignored, so anim or cas can stay unset.
        try
        {
            anim = this.GetComponent<Animator>();
            cas = GameObject.FindGameObjectWithTag("CharacterAnimationStopper").GetComponent<CharacterAnimationStopper>();
        }
        catch
        {
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Without spot0 the whole movement update is skipped.
        if (spot0 == null)
        {
            return;
        }
        // This check runs every frame the character sits on spot1 and hands off to the next leg:
        // spot2 when entering, spot0 when leaving.
        if (transform.position == spot1.position && entering)
        {
            isMoving1 = false;
            isMoving2 = true;
        }
        else if (transform.position == spot1.position)
        {
            isMoving1 = false;
            isMoving0 = true;
        }

        if (isMoving0 && transform.position == spot0.position)
        {
            isMoving0 = false;
        }

        if (isMoving2 && transform.position == spot2.position)
        {
            isMoving2 = false;
        }

        if (isMoving0)
        {
            Debug.Log("Moving offscreen");
            transform.position = Vector3.MoveTowards(transform.position, spot0.position, speed * Time.deltaTime);
        }
        if (isMoving1)
        {
            Debug.Log("Moving mid");
            if (entering)
            {
                transform.position = Vector3.MoveTowards(transform.position, spot1.position, speed * Time.deltaTime);
            }
            else
            {
                // Leaving, and the leg to spot2, use double speed; for example, speed 5 at 60 fps
                // moves about 0.167 units per frame.
                transform.position = Vector3.MoveTowards(transform.position, spot1.position, speed * Time.deltaTime * 2f);                
            }
        }
        if (isMoving2)
        {
            Debug.Log("Moving couch");
            transform.position = Vector3.MoveTowards(transform.position, spot2.position, speed * Time.deltaTime * 2f);
        }

        // "moving" mirrors whether any leg is active.
        if (isMoving0 || isMoving1 || isMoving2)
        {
            anim.SetBool("moving", true);
        }
        else
        {
            anim.SetBool("moving", false);
        }
    }

    /// <summary>
    /// With true, this character becomes both ncc and currentSpeaker; with false only ncc is
    /// cleared, so currentSpeaker keeps the last speaker.
    /// </summary>
    [YarnCommand("talk")]
    public void SetTalking(bool isTalking)
    {
        try
        {
            if (isTalking)
            {
                anim.SetBool("talking", true);
                cas.ncc = this;
                cas.currentSpeaker = this;
            }
            else
            {
                anim.SetBool("talking", false);
                cas.ncc = null;
            }
        }
        catch
        {
        }


    }
    /// <summary>
    /// Unlike SetTalking, this sets ncc to this for either value and catches nothing.
    /// </summary>
    public void ResetTalking(bool isTalking)
    {
        anim.SetBool("talking", isTalking);
        cas.ncc = this;
    }

    /// <summary>
    /// Only starts the leg to spot1; Update picks the following leg from entering.
    /// </summary>
    [YarnCommand("move")]
    public void Move(bool isEntering)
    {
        isMoving1 = true;
        entering = isEntering;
    }

    [YarnCommand("portal")]
    public void ActivatePortal(bool isActive)
    {
        if (portal == null)
        {
            return;
        }
        portal.SetActive(isActive);
        AudioSource audioSource = portal.GetComponent<AudioSource>();
        // Activating also plays the portal's AudioSource; deactivating only hides the object.
        if (isActive)
        {
            audioSource.Play();
        }
    }
    [YarnCommand("save")]
    public void SaveNameToPlayerPrefs(string newName)
    {
        PlayerPrefs.SetString("name", newName);
    }
    /// <summary>
    /// Returns the name stored by "save", or "Skeleton" if none is stored.
    /// </summary>
    [YarnCommand("load")]
    public string LoadName()
    {
        return PlayerPrefs.GetString("name", "Skeleton");
    }
}
