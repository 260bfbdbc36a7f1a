/*
 * Turns the player toward the mouse and cycles its worn mask with the mouse buttons. Each frame, a
 * changed mouse position goes through the MousePosition setter, which converts it to world space
 * and points the transform's up axis at it. A mask click moves an index through the configured
 * mask list, starts the slot animation in MaskUIMethods and sets IsChanging. That flag blocks
 * further mask input until MaskUIMethods clears it. Setting Life drives the heart and damage-sound
 * feedback, and enemies read CurrentMask to decide whether their death timer runs.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

    #region FIELDS
    [SerializeField] private Material _mask1Mat;
    [SerializeField] private Material _mask2Mat;
    [SerializeField] private Material _mask3Mat;
    [SerializeField] private SpriteRenderer[] _maskZones;

    [SerializeField] private Animator[] _hearts;
    [SerializeField] private AudioSource _takeDamageSound;

    /// <summary>
    /// Last screen position seen; it is compared each frame so the conversion runs only when the
    /// mouse moves.
    /// </summary>
    private Vector3 _mousePosition = Vector3.zero;
    private Vector3 _mousePositionInWorld = Vector3.zero;
    private Vector2 _direction = Vector2.zero;

    private int _indexMask;
    /// <summary>
    /// Order of masks the clicks cycle through; CurrentMask is read from it by index.
    /// </summary>
    [SerializeField] private EMask[] _masks;
    private EMask _currentMask = EMask.MASK1;




    /////// SFX ////////
    [SerializeField] private AudioSource[] _deathSound;



    private Camera _camera;
    private SpawnManager _spawnManager;

    /// <summary>
    /// Starts at 3, matching the three hearts that UpdateLifeUi turns off as life drops.
    /// </summary>
    private int _life = 3;
    [SerializeField] private MaskUIMethods _masksReference;
    private bool _isChanging;
    #endregion

    #region PROPS
    public Vector3 MousePosition { get => _mousePosition; 
        set 
        { 
            _mousePosition = value;
            // Only the setter triggers the world conversion and turning, so assigning the field
            // directly would not rotate the player.
            ConvertToWorldPos();
        } 
    }
    public EMask CurrentMask { get => _currentMask; set => _currentMask = value; }
    public bool IsChanging { get => _isChanging; set => _isChanging = value; }
    public int Life { get => _life; 
        set 
        { 
            _life = value;
            UpdateLifeUi();
        } 
    }
    #endregion

    #region CORE METHODS
    private void Start()
    {
        // Camera.main is cached once; ConvertToWorldPos depends on it, so MousePosition must not
        // be set before Start.
        _camera = Camera.main;

    }

    
    private void Update()
    {
        UpdateMousePos();
        ChangeMask();


    }
    private void ConvertToWorldPos()
    {
        _mousePositionInWorld = _camera.ScreenToWorldPoint(_mousePosition);
        TurnWithMouse();
    }
    #endregion

    private void TurnWithMouse()
    {
        _direction = new Vector2(_mousePositionInWorld.x - transform.position.x, _mousePositionInWorld.y - transform.position.y);
        // Setting up to the flat direction rotates the player in the XY plane to face the cursor,
        // ignoring the Z difference.
        transform.up = _direction;
    }

    private void UpdateMousePos()
    {
        if(MousePosition != Input.mousePosition)
        {
            MousePosition = Input.mousePosition;
        }

    }


    private void ChangeMask()
    {
        if (!IsChanging)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _isChanging = true;
                // A left click steps backward with wraparound: with three masks, index 0 becomes
                // 2.
                if (_indexMask > 0)
                {
                    _indexMask--;
                }
                else
                {
                    _indexMask = _masks.Length - 1;

                }
                _masksReference.UpdatesMaskAnim(true);
            }   
          

            if (Input.GetMouseButtonDown(1))
            {
                _isChanging = true;

                // A right click steps forward with wraparound: with three masks, index 2 becomes
                // 0.
                if (_indexMask < _masks.Length - 1)
                {
                    _indexMask++;
                }
                else
                {
                    _indexMask = 0;

                }
                _masksReference.UpdatesMaskAnim(false);
            }

            // Runs on every frame with no switch in progress, including the frame of a click, so
            // the new mask and its material apply at once while the slot animation plays.
            CurrentMask = _masks[_indexMask];
            switch (CurrentMask)
            {
                // NONE and unlisted values keep the materials already on the zones.
                case EMask.NONE:
                    break;
                case EMask.MASK1:
                        for (int i = 0;  i < _maskZones.Length; i++)
                        {
                        _maskZones[i].material = _mask1Mat;
                    }
                       
                    break;

                case EMask.MASK2:
                    for (int i = 0; i < _maskZones.Length; i++)
                    {
                        _maskZones[i].material = _mask2Mat;
                    }
                    break;

                case EMask.MASK3:
                    for (int i = 0; i < _maskZones.Length; i++)
                    {
                        _maskZones[i].material = _mask3Mat;
                    }
                    break;

                default:
                    break;
            }

        }


    }

    private void UpdateLifeUi()
    {
        // Each life value from 2 down to 0 plays the damage sound and kills one heart; 3 or any
        // other value changes nothing.
        if (Life == 2)
        {
            _takeDamageSound.Play();
            _hearts[0].SetTrigger("IsDead");

        }
        if (Life == 1)
        {
            _takeDamageSound.Play();
            _hearts[1].SetTrigger("IsDead");

        }
        if (Life == 0)
        {
            _takeDamageSound.Play();
            _hearts[2].SetTrigger("IsDead");
        }
    }

    #region TOOLS
    public void PlayEnemyDeathSound()
    {
        // The integer overload of Random.Range excludes the upper bound, so any source in the
        // array can be picked.
        _deathSound[Random.Range(0, _deathSound.Length)].Play();
    }
    #endregion

}
