/*
 * A stationary practice enemy: its rigidbody is made kinematic and gravity-free, and it dies only
 * after the beam has covered it for a set time while the player wears its mask. On death, it
 * notifies the tutorial script and destroys itself.
 */
using UnityEngine;

public class EnemyTutorial : MonoBehaviour
{
    #region FIELDS
    [Header("Physics")]
    [SerializeField] private Rigidbody _rigidbody;

    [Header("Settings")]
    [SerializeField] private Player _player;
    [SerializeField] private EMask _maskType;
  
    [SerializeField] private HowToPlayScript _tutoScript;

    // Variables du Timer
    [SerializeField] private float _timeUntilDeath = 2.0f;
    private bool _isTimerEnable = false;
    private float _timerDeath;
    #endregion

    #region UNITY LIFECYCLE
    private void Awake()
    {
        // Sécurité ajoutée pour se récupérer soi-même si pas assigné
        if (_rigidbody == null)
        {
            // Falls back to a Rigidbody on the same object when none is assigned.
            _rigidbody = GetComponent<Rigidbody>();
        }

        // Config physique locale
        if (_rigidbody != null)
        {
            _rigidbody.isKinematic = true;
            _rigidbody.useGravity = false;
        }
    }

    private void Update()
    {
        TimerDeathUpdate();
    }
    #endregion

    #region METHODS
    private void TimerDeathUpdate()
    {
        if (_isTimerEnable && _player.CurrentMask == _maskType)
        {
            // Exposure accumulates across beam entries and pauses while the mask does not match.
            _timerDeath += Time.deltaTime;
            if (_timerDeath >= _timeUntilDeath)
            {
                _isTimerEnable = false; 
                _tutoScript.EnemyTutoDeath();
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("rayon"))
        {
            // Unlike the regular enemy, entering the beam always arms the timer instead of
            // toggling it.
            _isTimerEnable = true; 
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("rayon"))
        {
            _isTimerEnable = false;
        }
    }

    private void KillEnemy()
    {
    }
    #endregion
}
