using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On the how-to-play panel: counts the tutorial enemies still alive and starts the game when
/// none is left.
/// </summary>
public class HowToPlayScript : MonoBehaviour
{
    #region FIELDS
    [SerializeField] private int _enemiesAlive = 3;
    #endregion

    #region METHODS
    public void EnemyTutoDeath()
    {
        _enemiesAlive--;
        if (_enemiesAlive <= 0)
        {
            SceneManager.LoadScene("GameScene");
        }
    }
    #endregion
}
