/*
 * Starts the assigned background music source when the scene starts.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Music : MonoBehaviour
{
    [SerializeField] AudioSource _backgroundMusic;
    void Start()
    {
        // Activer la musique
        _backgroundMusic.Play();

    }

}
