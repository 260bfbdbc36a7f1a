using UnityEngine;

/// <summary>
/// Scene singleton that reads the player's life and the spawn manager's score, and shows the loose
/// menu when the game is lost.
/// </summary>
public class LifeNScoreManager : MonoBehaviour
{
    #region FIELDS
    private static LifeNScoreManager _instance;
    [SerializeField] private Player _player;
    [SerializeField] private GameObject _looseMenu;
    #endregion

    #region PROPS
    public static LifeNScoreManager Instance { get => _instance; }
    /// <summary>
    /// Hands on to the player's life, so the hearts and the damage sound follow.
    /// </summary>
    public int Life { get => _player.Life; set => _player.Life = value; }
    public int Score { get => SpawnManager.Instance.Score; }
    #endregion

    #region METHODS
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Shows the loose menu and stops time; the next scene sets the time scale back to 1.
    /// </summary>
    public void YouLoose()
    {
        _looseMenu.SetActive(true);
        Time.timeScale = 0;
    }
    #endregion
}
