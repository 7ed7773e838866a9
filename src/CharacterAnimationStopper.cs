using UnityEngine;

public class CharacterAnimationStopper : MonoBehaviour
{
    /// <summary>
    /// The character talking now; null while nobody talks.
    /// </summary>
    public NarrativeCharacterController ncc;
    /// <summary>
    /// The last character that talked.
    /// </summary>
    public NarrativeCharacterController currentSpeaker;
}
