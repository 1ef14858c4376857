/*
 * Loads sceneName once timer seconds of scaled game time have passed after Awake; if sceneName is
 * empty, it only logs a warning.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public string sceneName;
    public float timer;

    private void Awake()
    {
        Invoke("LoadNewScene", timer);
    }

    private void LoadNewScene()
    {
        CancelInvoke();

        if (sceneName != string.Empty)
        {
            SceneManager.LoadScene(sceneName);
        }
        else
        {
            Debug.LogWarning("Incorrect level name in LoadScene");
        }
    }
}
