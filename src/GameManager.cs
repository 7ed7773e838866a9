using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The player's emotion; at 2 the rage barriers shrink away.
    /// </summary>
    public int emotionState;
}
