/*
 * Loads GameScene on Start unless the inspector flag is cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuLoader : MonoBehaviour
{
    [SerializeField]
    private bool _shouldLoadScene = true;

    void Start()
    {
        if (_shouldLoadScene)
        {
            SceneManager.LoadScene("GameScene");
        }
    }
}
