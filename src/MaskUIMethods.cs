/*
 * Shows the three mask slots of the UI as three animators and rotates their controllers one step
 * whenever the player switches mask. UpdatesMaskAnim plays the switch sound and the animation
 * trigger. One of the UpdateMasks methods then rotates the slots and clears the player's
 * IsChanging flag, which keeps mask input blocked until then.
 */
using UnityEngine;

public class MaskUIMethods : MonoBehaviour
{
    [SerializeField] Animator _leftMask, _currentMask, _rightMask;

    [SerializeField] private Player _player;

    [SerializeField] private AudioSource _MaskToLeft, _MaskToRight;

    public void UpdatesMaskAnim(bool isGoingLeft)
    {
        
        if (isGoingLeft) 
        {
            _MaskToLeft.Play();
            GetComponent<Animator>().SetTrigger("IsGoingLeft");

        } 
        else 
        {
            _MaskToRight.Play();
            GetComponent<Animator>().SetTrigger("IsGoingRight");
        }
    }
    public void UpdateMasksToLeft()
    {
        // With left A, current B and right C, this leaves left B, current C and right A.
        RuntimeAnimatorController firstMaskController = _leftMask.runtimeAnimatorController; 
        _leftMask.runtimeAnimatorController = _currentMask.runtimeAnimatorController;
        _currentMask.runtimeAnimatorController = _rightMask.runtimeAnimatorController;
        _rightMask.runtimeAnimatorController = firstMaskController;
        _player.IsChanging = false;
    }

    public void UpdateMasksToRight()
    {
        // With left A, current B and right C, this leaves left C, current A and right B.
        RuntimeAnimatorController firstMaskController = _leftMask.runtimeAnimatorController;
        _leftMask.runtimeAnimatorController = _rightMask.runtimeAnimatorController;
        _rightMask.runtimeAnimatorController = _currentMask.runtimeAnimatorController;
        _currentMask.runtimeAnimatorController = firstMaskController;
        _player.IsChanging = false;
    }
}
