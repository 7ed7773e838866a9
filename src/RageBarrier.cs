/*
 * Grows a barrier's child from scale 0 to 1 while the game manager's emotionState is anything but
 * 2 and shrinks it back while it is 2. Fully shrunk, its box collider is off and the
 * NavMeshModifier is on; otherwise the reverse.
 */
using UnityEngine;
using Unity.AI.Navigation;

public class RageBarrier : MonoBehaviour
{
    public float scaleSpeed = 2f;
    public GameObject children;

    private GameManager gm;
    private float scaleCounter = 0f;

    NavMeshModifier NavMod;

    void Start()
    {
        NavMod = GetComponent<NavMeshModifier>();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void Update()
    {
        if (gm.emotionState != 2)
        {
            if (scaleCounter < 1f) 
            {
                scaleCounter += Time.deltaTime * scaleSpeed;
            }

        }

        else
        {
            if(scaleCounter > 0f)
            {
                scaleCounter -= Time.deltaTime * scaleSpeed;
            }
        }

        // Clamping pulls overshoot back into range, e.g. 0.98 plus a 0.05 step becomes 1, and
        // makes the shrunk value exactly 0 so the equality test below matches.
        scaleCounter = Mathf.Clamp(scaleCounter, 0f, 1f);

        if (scaleCounter == 0f)
        {
            children.GetComponent<BoxCollider>().enabled = false;
            NavMod.enabled = true;
        }
        else
        {
            children.GetComponent<BoxCollider>().enabled = true;
            NavMod.enabled = false;
        }

        children.transform.localScale = new Vector3(scaleCounter, scaleCounter, scaleCounter);

    }
}
