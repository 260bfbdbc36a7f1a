using UnityEngine;
using UnityEngine.SceneManagement;

public class LooseMenu : MonoBehaviour
{
    [SerializeField] AudioSource _buttonClickSound;
    void Start()
    {
        
    }
    /// <summary>
    /// The click sound is started just before the scene change.
    /// </summary>
    public void MainMenuButton()
    {
        _buttonClickSound.Play();
        SceneManager.LoadScene("MainMenu");
    }
    public void ReplayButton()
    {
        _buttonClickSound.Play();
        SceneManager.LoadScene("GameScene");
    }
    public void QuitButton()
    {
        _buttonClickSound.Play();
        Application.Quit();
    }
}
