/*
 * Logs a message whenever another collider enters this object's trigger.
 */
using UnityEngine;

public class Collision : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("works");
    }
}
