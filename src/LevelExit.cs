using UnityEngine;

public class LevelExit : MonoBehaviour
{
    MeshRenderer mr;
    public GameObject loopingAudio;
    GameObject lookTarget;
    // Start is called before the first frame update
    void Start()
    {
        mr = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GetCollected()
    {
        loopingAudio.SetActive(false);
        GetComponent<AudioSource>().Play(); //gem reward playsound
        // Only the renderer is hidden, so this object's AudioSource can still play the reward
        // sound.
        mr.enabled = false;
    }
}
