using UnityEngine;

/// <summary>
/// Left by a dead enemy: walks to the nearest live enemy; when they meet, its "TimeToSlay"
/// animation ends by calling SlayEnemy.
/// </summary>
public class Ally : MonoBehaviour
{
    #region FIELDS
    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] private float _speed = 3;
    private Enemy _target;
    private bool _isArrivedToTarget;
    #endregion

    #region PROPS
    public bool IsArrivedToTarget { get => _isArrivedToTarget; set => _isArrivedToTarget = value; }
    #endregion

    #region METHODS
    private void Update()
    {
        if (_isArrivedToTarget)
        {
            _rigidbody.velocity = Vector3.zero;
            return;
        }

        _target = null;
        foreach (Enemy enemy in SpawnManager.Instance.EnemiesAlive)
        {
            if (_target == null || Vector3.Distance(enemy.transform.position, transform.position) < Vector3.Distance(_target.transform.position, transform.position))
            {
                _target = enemy;
            }
        }
        _rigidbody.velocity = _target == null ? Vector3.zero : (_target.transform.position - transform.position).normalized * _speed;
    }

    /// <summary>
    /// Called from the end of the "TimeToSlay" animation: removes the enemy, if it still exists,
    /// and the ally.
    /// </summary>
    public void SlayEnemy()
    {
        if (_target != null)
        {
            Destroy(_target.gameObject);
        }
        Destroy(gameObject);
    }
    #endregion
}
