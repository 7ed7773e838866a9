using UnityEngine;

public class SoundParameters : MonoBehaviour
{
    [Range(0, 1)]
    public float volume = 1f;
    /// <summary>
    /// Both pitches default to 1, giving no pitch variation unless changed.
    /// </summary>
    public float lowPitch = 1f;
    public float highPitch = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
