/*
 * Moves an enemy in a straight line toward the world origin and counts it as a hit once it gets
 * within one unit of it. Each enemy adds itself to the spawn manager's live list on Awake and
 * removes itself on destroy. A beam trigger arms a death timer that runs only while the player's
 * current mask equals this enemy's mask. When the timer expires, the enemy stops, adds 10 points
 * and starts its death animation. AnimationDeath then swaps the enemy for an ally at the same
 * spot.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [SerializeField] private float _speed = 10;

    public EMask MaskType { get => _maskType; 
        set 
        {
            _maskType = value;
            // Setting the mask immediately swaps the animator controller so the sprite matches the
            // mask.
            SetAnimator();
        } 
    }

    [SerializeField] private RuntimeAnimatorController _mask1AnimatorController;
    [SerializeField] private RuntimeAnimatorController _mask2AnimatorController;
    [SerializeField] private RuntimeAnimatorController _mask3AnimatorController;

    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] Player _player;

    private Vector2 _direction = Vector2.zero;
    [SerializeField] private bool _canMove = true;

    public Player Player { get => _player; set => _player = value; }

    private EMask _maskType;


    /// <summary>
    /// Seconds of beam exposure with a matching mask needed before the enemy dies.
    /// </summary>
    [SerializeField] private float _timeUntilDeath;
    private bool _isTimerEnable = false;
    /// <summary>
    /// Accumulated exposure; it is not reset when the beam leaves, so separate exposures add up.
    /// </summary>
    private float _timerDeath;

    [SerializeField] Ally _allyPrefab;

    void Awake()
    {
        // Requires a SpawnManager instance to exist before this enemy wakes.
        SpawnManager.Instance.EnemiesAlive.Add(this);
    }
    private void Update()
    {

        GoToPlayer();
        DestroyOnPlayer();
        TimerDeathUpdate();
        FlipSprite();
    }
    private void OnDestroy()
    {
        SpawnManager.Instance.EnemiesAlive.Remove(this);
      
    }
    /// <summary>
    /// The beam starts the death timer on enter and stops it on exit; the timer only counts while
    /// the player wears the enemy's mask.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "rayon")
        {
            ToggleTimerDeath();
        }

        if (other.tag == "Ally")
        {
            // Contact with an ally freezes this enemy, fires the ally's attack trigger and marks
            // the ally as having reached its target.
            _canMove = false;
            other.GetComponent<Animator>().SetTrigger("TimeToSlay");
            other.GetComponent<Ally>().IsArrivedToTarget = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "rayon")
        {
            _isTimerEnable = false;
        }
    }

    public void SetAnimator()
    {
        // A mask with no matching branch, such as NONE, leaves the current controller in place.
        if (_maskType == EMask.MASK1)
        {
            GetComponent<Animator>().runtimeAnimatorController = _mask1AnimatorController;

        }
        else if (_maskType == EMask.MASK2)
        {
            GetComponent<Animator>().runtimeAnimatorController = _mask2AnimatorController;
        }
        else if (_maskType == EMask.MASK3)
        {
            GetComponent<Animator>().runtimeAnimatorController = _mask3AnimatorController;
        }
         
        
    }
    public void GoToPlayer()
    {
        if (_canMove)
        {
            // The vector from this position to the origin is the negated position, and normalizing
            // it gives a constant speed; for example, an enemy at (3, 4, 0) moves along (-0.6,
            // -0.8, 0) times the speed.
            var target = -this.transform.position;
            _rigidbody.velocity = target.normalized * _speed; 

      
        }
        else
        {
            _rigidbody.velocity = Vector3.zero; 
        }



    }

    private void DestroyOnPlayer()
    {
        // Within one unit of the origin, the enemy costs one life and removes itself.
        if(Vector3.Distance(this.transform.position, Vector3.zero) <= 1){

                LifeNScoreManager.Instance.Life--;
            Debug.Log(LifeNScoreManager.Instance.Life);

            Destroy(this.gameObject);

            // The lose call fires only when life lands exactly on 0.
            if (LifeNScoreManager.Instance.Life == 0)
            {
                LifeNScoreManager.Instance.YouLoose();
            }
       
        }
    }

    private void TimerDeathUpdate()
    {
        // The timer pauses, without resetting, while the player wears a different mask.
        if (_isTimerEnable && _player.CurrentMask == _maskType)
        {
            _timerDeath += Time.deltaTime;
            if (_timerDeath >= _timeUntilDeath)
            {
                _isTimerEnable = false;
                // Freezing movement and disabling the capsule collider keep the dying enemy in
                // place and stop further trigger contacts.
                _canMove = false;
                Debug.Log("+10 points");
                SpawnManager.Instance.Score += 10;
                GetComponent<Animator>().SetTrigger("IsDead");
                GetComponent<CapsuleCollider>().enabled = false;
            
            }
            
                
        }
    }

    private void ToggleTimerDeath()
    {
        // Each beam entry flips the timer, so entering while it is already armed disarms it.
        if (_isTimerEnable)
        {
            _isTimerEnable = false;

        }
        else
        {
            _isTimerEnable = true;
        }
    }

    private void FlipSprite()
    {
        // A horizontal velocity of zero counts as facing right.
        if (_rigidbody.velocity.x < 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
    }

    public void AnimationDeath()
    {
        // Plays one of the player's death sounds, leaves an ally in the enemy container at this
        // position and destroys the enemy, which also removes it from the live list through
        // OnDestroy.
        _player.PlayEnemyDeathSound();
        Instantiate(_allyPrefab, transform.position, Quaternion.identity, SpawnManager.Instance.EnemyContainer);
        Destroy(gameObject);
    }


}
