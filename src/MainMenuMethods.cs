/*
 * Holds the main menu button handlers: start loads GameScene, how-to-play swaps this panel for the
 * tutorial panel, and quit exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuMethods : MonoBehaviour
{
    [SerializeField] GameObject _howToPlayScene;

    [SerializeField] AudioSource _buttonClickSound;

    void Start()
    {
        // Resets time scale to 1 so the menu runs at normal speed whatever value an earlier scene
        // left.
        Time.timeScale = 1;
    }
    public void StartButton()
    {
        _buttonClickSound.Play();
        SceneManager.LoadScene("GameScene");
    }
    public void HowToPlayButton()
    {
 
        _howToPlayScene.SetActive(true);
        gameObject.SetActive(false);
     
    }
    public void QuitButton()
    {
        _buttonClickSound.Play();
        Application.Quit();
    }
}
