/*
 * Plays sound effects and music through two fixed pools of AudioSource components, which it adds
 * to its own GameObject, and lives on across scene loads as one shared instance. Play and fade-in
 * calls use the first idle source in the matching pool, and drop the request when every source is
 * busy. Stop, fade-out and setter calls find sources by the clip each one last held. Fades run as
 * coroutines on single sources, and music goes through a mixer whose "FilterOn" and "FilterOff"
 * snapshots are switched here. The pools are built in Start, so calls must come after it has run.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.UIElements;
using static UnityEngine.Rendering.DebugUI;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first AudioManager to wake up. Other scripts reach the pools through it, and
    /// OnDestroy clears it again.
    /// </summary>
    public static AudioManager instance;

    /// <summary>
    /// These are the pool sizes. Each source plays one clip, so at most this many effects (or
    /// tracks, for the music pool) can sound at once.
    /// </summary>
    [SerializeField] int _maxSimultaniousSFX = 5;
    [SerializeField] int _maxSimultaniousMusic = 5;

    [Space]
    [SerializeField] public SfxSO sfxList;
    [SerializeField] public MusicSO musicList;
    [SerializeField] AudioMixer _musicAudioMixer;

    AudioSource[] _sfxAudioSource;
    AudioSource[] _musicAudioSource;

    /// <summary>
    /// Global effect multiplier. Only PlaySfx reads it, at the moment a clip starts, so changing it
    /// does not touch sources that are already playing.
    /// </summary>
    public static float SFX_VOLUME = 1f;

    private void Awake()
    {
        // A second manager destroys its own GameObject and returns before it can claim the
        // instance, so the first manager and its pools stay in use.
        if (instance != null) {
            Destroy(gameObject);
            Debug.LogWarning("More than one instance of AudioManager found");
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // Both arrays are sized from the serialized limits. A limit of 0 leaves that pool empty,
        // and every play call for it then does nothing.
        _sfxAudioSource = new AudioSource[_maxSimultaniousSFX];
        _musicAudioSource = new AudioSource[_maxSimultaniousMusic];

        for(int i = 0; i < _maxSimultaniousSFX; i++)
        {
            _sfxAudioSource[i] = gameObject.AddComponent<AudioSource>();
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {
            _musicAudioSource[i] = gameObject.AddComponent<AudioSource>();
            // Only music sources are routed to the mixer's first group matching "Master", so
            // snapshot transitions change music and leave effect sources alone.
            _musicAudioSource[i].outputAudioMixerGroup = _musicAudioMixer.FindMatchingGroups("Master")[0];
        }

        // The menu track starts as soon as the pools exist and fades in over half a second. The
        // mixer then moves to the "FilterOff" snapshot.
        FadeInMusic(musicList.Menu, 0.5f);
        _musicAudioMixer.FindSnapshot("FilterOff").TransitionTo(0.5f);
    }

    public void SetMutedEffect(bool pIsMuted)
    {
        if (pIsMuted)
        {
            _musicAudioMixer.FindSnapshot("FilterOn").TransitionTo(0.5f);
        }
        else
        {
            _musicAudioMixer.FindSnapshot("FilterOff").TransitionTo(0.5f);
        }

    }


    public void ActivateAudioMixerSnapShot(AudioMixerSnapshot pSnapshot, float pTransitionTime = 0.5f)
    {

        pSnapshot.TransitionTo(pTransitionTime);
    }


    /// <summary>
    /// Scans the pool in order and sets up only the first idle source, so earlier slots are reused
    /// first. When all sources are busy it returns without playing or logging.
    /// </summary>
    public void PlaySfx(AudioClip pClip, float pVolume = 1f, float pBasePitch = 1f, float pPitchVariationRange = 0.05f, bool pLoop = false)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for(int i = 0; i < _maxSimultaniousSFX; i++) {

            if(_sfxAudioSource[i].isPlaying == false)
            {
                _sfxAudioSource[i].clip = pClip;
                _sfxAudioSource[i].volume = pVolume * SFX_VOLUME;
                // Random.Range with floats includes both ends, so the defaults give a pitch from
                // 0.95 to 1.05.
                _sfxAudioSource[i].pitch = pBasePitch + UnityEngine.Random.Range(-pPitchVariationRange, pPitchVariationRange);
                _sfxAudioSource[i].loop = pLoop;
                _sfxAudioSource[i].Play();
                return;
            }

        }
    }

    /// <summary>
    /// Pitch is not set here, so a music source keeps whatever pitch SetMusicPitch last gave it.
    /// </summary>
    public void PlayMusic(AudioClip pClip, float pVolume = 1f, bool pLoop = true)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {

            if (_musicAudioSource[i].isPlaying == false)
            {
                _musicAudioSource[i].clip = pClip;
                _musicAudioSource[i].volume = pVolume;
                _musicAudioSource[i].loop = pLoop;
                _musicAudioSource[i].Play();
                return;
            }

        }
    }

    /// <summary>
    /// The source starts at volume 0, and the FadeIn coroutine raises it to pVolume over pFadeTime
    /// seconds.
    /// </summary>
    public void FadeInMusic(AudioClip pClip, float pFadeTime, float pVolume = 1f, bool pLoop = true)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {

            if (_musicAudioSource[i].isPlaying == false)
            {
                _musicAudioSource[i].clip = pClip;
                _musicAudioSource[i].volume = 0;
                _musicAudioSource[i].loop = pLoop;
                _musicAudioSource[i].Play();
                StartCoroutine(FadeIn(_musicAudioSource[i], pFadeTime, pVolume));
                return;
            }

        }
    }

    /// <summary>
    /// The default pitch spread here is 0.5, ten times that of PlaySfx, so the defaults give a
    /// pitch from 0.5 to 1.5.
    /// </summary>
    public void FadeInSfx(AudioClip pClip, float pFadeTime, float pVolume = 1f, float pBasePitch = 1f, float pPitchVariationRange = 0.5f, bool pLoop = false)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousSFX; i++)
        {

            if (_sfxAudioSource[i].isPlaying == false)
            {
                _sfxAudioSource[i].clip = pClip;
                _sfxAudioSource[i].volume = 0f;
                _sfxAudioSource[i].pitch = pBasePitch + UnityEngine.Random.Range(-pPitchVariationRange, pPitchVariationRange);
                _sfxAudioSource[i].loop = pLoop;
                _sfxAudioSource[i].Play();
                StartCoroutine(FadeIn(_sfxAudioSource[i], pFadeTime, pVolume));
                return;
            }

        }
    }

    public void FadeOutMusic(AudioClip pClip, float pFadeTime)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {

            // Matches on the last assigned clip; idle sources that once held it are left alone
            // (FadeOut skips them).
            if (_musicAudioSource[i].clip == pClip)
            {
                StartCoroutine(FadeOut(_musicAudioSource[i], pFadeTime));
            }

        }
    }
    /// <summary>
    /// Every source whose last clip is pClip gets its own fade, so two overlapping copies of one
    /// effect both fade out.
    /// </summary>
    public void FadeOutSfx(AudioClip pClip, float pFadeTime = 1f)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousSFX; i++)
        {
            if (_sfxAudioSource[i].clip == pClip)
            {
                StartCoroutine(FadeOut(_sfxAudioSource[i], pFadeTime));
            }
        }
    }

    /// <summary>
    /// Stop takes effect at once and leaves the clip assigned, so the clip-based lookups still find
    /// these sources afterwards.
    /// </summary>
    public void StopAllSfx()
    {
        for(int i = 0; i < _maxSimultaniousSFX; i++)
        {
            _sfxAudioSource[i].Stop();
        }
    }

    public void FadeOutAllSfx(float pFadeTime)
    {
        for (int i = 0; i < _maxSimultaniousSFX; i++)
        {
            StartCoroutine(FadeOut(_sfxAudioSource[i], pFadeTime));
        }
    }

    public void StopAllMusic()
    {
        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {
            _musicAudioSource[i].Stop();
        }
    }

    

    /// <summary>
    /// Starts a fade on every playing source; idle ones are left alone.
    /// </summary>
    public void FadeOutAllMusic(float pFadeTime)
    {
        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {
            StartCoroutine(FadeOut(_musicAudioSource[i], pFadeTime));
        }
    }

    public void StopMusic(AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {

            if (_musicAudioSource[i].clip == pClip)
            {
                _musicAudioSource[i].Stop();
            }

        }
    }

    public void StopSfx(AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousSFX; i++)
        {
            if (_sfxAudioSource[i].clip == pClip)
            {
                _sfxAudioSource[i].Stop();
            }
        }
    }

    /// <summary>
    /// Like the other setters, this changes every source whose last clip matches, idle ones
    /// included. The next play call on an idle source overwrites its volume and loop.
    /// </summary>
    public void SetMusicVolume(float pVolume, AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {

            if (_musicAudioSource[i].clip == pClip)
            {
                _musicAudioSource[i].volume = pVolume;
            }

        }
    }

    public void SetSfxVolume(float pVolume, AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousSFX; i++)
        {
            if (_sfxAudioSource[i].clip == pClip)
            {
                _sfxAudioSource[i].volume = pVolume;
            }
        }
    }

    /// <summary>
    /// PlayMusic and FadeInMusic never assign pitch, so a pitch set here stays on those sources for
    /// the tracks they play later.
    /// </summary>
    public void SetMusicPitch(float pPitch, AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {

            if (_musicAudioSource[i].clip == pClip)
            {
                _musicAudioSource[i].pitch = pPitch;
            }

        }
    }

    public void SetSfxPitch(float pPitch, AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousSFX; i++)
        {
            if (_sfxAudioSource[i].clip == pClip)
            {
                _sfxAudioSource[i].pitch = pPitch;
            }
        }
    }

    public void SetMusicLoop(bool pLoop, AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousMusic; i++)
        {

            if (_musicAudioSource[i].clip == pClip)
            {
                _musicAudioSource[i].loop = pLoop;
            }

        }
    }

    public void SetSfxLoop(bool pLoop, AudioClip pClip)
    {
        if (pClip == null)
        {
            Debug.LogWarning("AudioClip is null");
            return;
        }

        for (int i = 0; i < _maxSimultaniousSFX; i++)
        {
            if (_sfxAudioSource[i].clip == pClip)
            {
                _sfxAudioSource[i].loop = pLoop;
            }
        }
    }

    //Couroutines
    IEnumerator FadeOut(AudioSource audioSource, float pFadeTime = 1f)
    {
        // An idle source is not faded, so a sound played on it later is not faded and stopped.
        if (!audioSource.isPlaying) yield break;

        // The step size is fixed from the starting volume, so the fade takes about pFadeTime
        // seconds whatever the starting level.
        float startVolume = audioSource.volume;

        while (audioSource.volume > 0)
        {
            // Example: a start volume of 0.8 with pFadeTime 2 removes 0.4 per second.
            // AudioSource.volume is clamped at 0, which ends the loop, and the source is then
            // stopped.
            audioSource.volume -= startVolume * Time.deltaTime / pFadeTime;
            yield return null;
        }

        audioSource.Stop();
    }

    /// <summary>
    /// Starts the source itself, then raises the volume by pVolume / pFadeTime each second. With
    /// pVolume 1 and pFadeTime 0.5, it gains 2 per second and reaches full volume in about half a
    /// second.
    /// </summary>
    IEnumerator FadeIn(AudioSource audioSource, float pFadeTime = 1f, float pVolume = 1f)
    {
        audioSource.volume = 0;
        audioSource.Play();
        while(audioSource.volume < pVolume) 
        {
            audioSource.volume += pVolume * Time.deltaTime / pFadeTime;
            yield return null;
        }

        // The last step usually overshoots, so the volume is set to exactly the target.
        audioSource.volume = pVolume;
    }

    private void OnDestroy()
    {
        // Only the registered manager clears the field, so destroying a duplicate leaves the
        // working instance in place.
        if(instance == this)
        {
            instance = null;
        }
    }
}
