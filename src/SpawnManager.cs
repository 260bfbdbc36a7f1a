/*
 * Spawns enemies, tracks the score and shortens the spawn interval as the score grows. A timer
 * advanced each frame spawns one enemy from each spawner group whenever it reaches the delay. Each
 * new enemy gets a random mask from the configured list and the player reference. Setting Score
 * refreshes the text and fires the score animator trigger. The static instance is set by the first
 * manager to wake, and enemies use it to register themselves and add points.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    #region FIELDS
    /// <summary>
    /// Two spawn groups; each spawn tick places one enemy at a random point of each group.
    /// </summary>
    [SerializeField] private Transform[] _spawner, _spawner2;
    [SerializeField] private float _delay = 2f;
    [SerializeField] private Enemy _enemy;
    [SerializeField] private Transform _enemyContainer;

    [SerializeField] private TextMeshProUGUI _scoreText;
    [SerializeField] Animator _scoreAnimator;

    [SerializeField] private EMask[] _masks;
    [SerializeField] private Player _player;

    /// <summary>
    /// Filled and emptied by the enemies themselves in Awake and OnDestroy.
    /// </summary>
    private List<Enemy> _enemiesAlive = new List<Enemy>(); 
    private int _score;
    /// <summary>
    /// Seconds since the last spawn tick; it is serialized, so a starting value shortens the wait
    /// for the first pair of enemies.
    /// </summary>
    [SerializeField] private float _time;

    private static SpawnManager _instance;
    #endregion
    #region PROPS
    public static SpawnManager Instance { get => _instance; }
    public Transform EnemyContainer { get => _enemyContainer; }
    public int Score { get => _score; 
        set 
        {
            _score = value;
            UpdateUI();
        }
    }
    public List<Enemy> EnemiesAlive { get => _enemiesAlive; set => _enemiesAlive = value; }
    #endregion

    
    private void Awake()
    {

        // Resets time scale to 1 when this manager wakes with the game scene.
        Time.timeScale = 1;

        if (_instance == null)
        {
            _instance = this;
        }

    }
    void Update()
    {
        SpawnRate();
        SpawnRateIncrementation();
    }

    private void UpdateUI()
    {   
        _scoreAnimator.SetTrigger("Update");

        _scoreText.text = _score.ToString();
    }

    private void SpawnEnemy()
    {
        Enemy tempEnemy = Instantiate(_enemy, _spawner[Random.Range(0, _spawner.Length)].position, Quaternion.identity, _enemyContainer);
        tempEnemy.MaskType = _masks[Random.Range(0, _masks.Length)];
        tempEnemy.Player = _player;
        // Calling GoToPlayer right away gives the new enemy its velocity before its first Update.
        tempEnemy.GoToPlayer();
    }
    private void SpawnEnemy2()
    {
        Enemy tempEnemy = Instantiate(_enemy, _spawner2[Random.Range(0, _spawner2.Length)].position, Quaternion.identity, _enemyContainer);
        tempEnemy.MaskType = _masks[Random.Range(0, _masks.Length)];
        tempEnemy.Player = _player;
        tempEnemy.GoToPlayer();
    }
    private void SpawnRate()
    {
        _time += Time.deltaTime;
        if (_time >= _delay)
        {
            SpawnEnemy();
            SpawnEnemy2();
            // Resetting to 0 drops any overshoot: with a delay of 2 and a frame that brings the
            // time to 2.03, the extra 0.03 is lost.
            _time = 0;
        }
    }


    private void SpawnRateIncrementation()
    {
        // The delay changes only on exact matches but keeps its last value afterwards. Score moves
        // only in steps of 10 in Enemy, so each threshold is reached; for example, a score of 70
        // still spawns every 1.5 seconds.
        if(_score == 50)
        {
            _delay = 1.5f;
        }
        if(_score == 100)
        {
            _delay = 1.25f;
        }
        if(_score == 200)
        {
            _delay = 1.0f;
        }
        if (_score == 300)
        {
            _delay = 0.75f;
        }
        if (_score == 500)
        {
            _delay = 0.5f;
        }
    }

}
