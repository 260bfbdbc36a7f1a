/*
 * Loads the MainMenu scene on Start unless the inspector flag is cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
    [SerializeField]
    private bool _shouldLoadScene = true;

    void Start()
    {
        if (_shouldLoadScene)
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
