/*
 * Loads the scene named in nextScene when LoadNewScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public string nextScene;
    void Start()
    {

    }

    void Update()
    {

    }

    public void LoadNewScene()
    {
        SceneManager.LoadScene(nextScene);
    }
}
