/*
 * Turns this object toward the mouse cursor the same way Player does, but without masks or life.
 * Update passes a changed mouse position to the MousePosition setter. The setter converts the
 * position with the main camera cached in Start and points the transform's up axis toward that
 * point in the XY plane.
 */
using UnityEngine;

public class PlayerTargetOnly : MonoBehaviour
{
    #region FIELDS

    private Vector3 _mousePosition = Vector3.zero;
    private Vector3 _mousePositionInWorld = Vector3.zero;
    private Vector2 _direction = Vector2.zero;

    private Camera _camera;

    #endregion

    #region PROPS
    public Vector3 MousePosition
    {
        get => _mousePosition;
        set
        {
            _mousePosition = value;
            ConvertToWorldPos();
        }
    }
    #endregion

    #region CORE METHODS
    void Start()
    {
        _camera = Camera.main;

    }

    
    void Update()
    {
        UpdateMousePos();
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
        transform.up = _direction;
    }

    private void UpdateMousePos()
    {
        // Skipping unchanged positions avoids converting and rotating again on idle frames.
        if (MousePosition != Input.mousePosition)
        {
            MousePosition = Input.mousePosition;
        }

    }
}
