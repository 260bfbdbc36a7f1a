/*
 * Keeps one looping music source and a pool of sound-effect sources. All of them are cloned from a
 * single prefab under this object during Awake, and the object is kept across scene loads. Music
 * calls reuse the one music source, so a new track replaces the old one. PlaySound always uses the
 * first pool entry, while PlayRandomSound steps through the pool so that successive clips land on
 * different sources. The static instance is set by the first manager to wake, and the pool and
 * music source exist only after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    #region FIELDS
    private static AudioManager _instance;
    [SerializeField] private AudioSource _prefabAudioSource;
    private AudioSource _musicSource;
    private List<AudioSource> _soundsSources = new List<AudioSource>();
    [SerializeField] private int _numberOfSoundSources = 10;
    /// <summary>
    /// Index of the pool source that PlayRandomSound used last; it starts at 0, so the first random
    /// clip plays on source 1.
    /// </summary>
    private int _lastUsedSoundSource;
    #endregion

    #region PROPS
    public static AudioManager Instance { get => _instance;}
    public int LastUsedSoundSource { get => _lastUsedSoundSource;
        set 
        {
            // The modulo keeps the index inside the pool; for example, 12 with 10 sources becomes
            // 2.
            _lastUsedSoundSource = value % _soundsSources.Count;
        }
    }
    #endregion
    #region METHODS

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        DontDestroyOnLoad(gameObject);

        _musicSource = Instantiate(_prefabAudioSource, transform);
        _musicSource.name = "MusicSource";
        _musicSource.loop = true;
        // A spatial blend of zero makes the music fully 2D, so its volume does not depend on the
        // listener's position.
        _musicSource.spatialBlend = 0;

        // The pool size comes from the inspector; with zero, the pool stays empty and PlaySound
        // logs an error instead of playing.
        for (int i = 0; i < _numberOfSoundSources; i++)
        {
            _soundsSources.Add(Instantiate(_prefabAudioSource, transform));
            _soundsSources[i].name = "Sound" +  i;
        }
    }

    public void PlayMusic(AudioClip newMusic, float volume = 1f)
    {
       
        _musicSource.clip = newMusic;
        _musicSource.volume = volume;
        _musicSource?.Play();

    }

    public void StopMusic()
    {
        _musicSource.Stop();
    }

    public void PlaySound(AudioClip newSound)
    {
        if (newSound == null)
        {
            Debug.LogError("AudioManager: L'AudioClip que tu essaies de jouer est NULL !");
            return; 
        }

        if (_soundsSources.Count == 0) 
        {
            Debug.LogError("AudioManager: La liste des sources est vide. Le prefab n'a pas été instancié.");
            return;
        }

        Debug.Log("Joue le son : " + newSound.name + " sur la source " + _soundsSources[0].name);
        // PlayOneShot layers the clip over anything already playing on this source rather than
        // cutting it off.
        _soundsSources[0].PlayOneShot(newSound);
    }

    public void StopAllSounds()
    {
        for (int i = 0;  i < _soundsSources.Count; i++)
        {
            _soundsSources[i].Stop();
        }
    }

    public void PlayRandomSound(AudioClip[] clips) 
    {
        if (clips == null || clips.Length == 0)
        {
            return;
        }

        // 1. Choisir un index aléatoire dans le tableau passé
        int randomIndex = Random.Range(0, clips.Length);
        AudioClip clipToPlay = clips[randomIndex];

        // 2. Rotation des sources pour ne pas couper les sons
        _lastUsedSoundSource = (_lastUsedSoundSource + 1) % _soundsSources.Count;

        _soundsSources[_lastUsedSoundSource].PlayOneShot(clipToPlay);
    }
    #endregion
}
