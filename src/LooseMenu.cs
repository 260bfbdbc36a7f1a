using UnityEngine;
using UnityEngine.SceneManagement;

public class LooseMenu : MonoBehaviour
{
    [SerializeField] AudioSource _buttonClickSound;
    void Start()
    {
        
    }
    /// <summary>
    /// Before a scene change the click sound plays on the audio manager, which outlives the scene.
    /// </summary>
    public void MainMenuButton()
    {
        AudioManager.Instance.PlaySound(_buttonClickSound.clip);
        SceneManager.LoadScene("MainMenu");
    }
    public void ReplayButton()
    {
        AudioManager.Instance.PlaySound(_buttonClickSound.clip);
        SceneManager.LoadScene("GameScene");
    }
    public void QuitButton()
    {
        _buttonClickSound.Play();
        Application.Quit();
    }
}
