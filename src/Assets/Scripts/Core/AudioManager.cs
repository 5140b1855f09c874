/*
 * Plays sound effects through a growable pool of AudioSources and drives mixer volumes and mute
 * state for effects and music. AudioClipData pairs a clip with its pitch, volume and loop
 * settings. PlaySFX validates one of these and hands it to PlayClip, which takes a free
 * PooledAudioSource, sets it up and routes it to the mixer's Master/Sound group. Each
 * PooledAudioSource marks itself InUse for its clip's length, and a looping one stays marked until
 * it stops, so PlayClip can reuse it afterwards. Volume settings arrive as 0–10 values, either
 * from saved data on enable or from the settings UI event, and are mapped to decibels on exposed
 * mixer parameters. SetTemporaryMuted mutes every active AudioSource in the scene and mutes music
 * separately through MusicPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Clip plus its playback settings; IsValid is true whenever a clip is assigned, whatever the other
/// values are.
/// </summary>
[System.Serializable]
public class AudioClipData
{
    public AudioClip Clip = null;

    [Range(0.1f, 5)]
    public float Pitch = 1.0f;
    [Range(0, 1)]
    public float Volume = 1.0f;
    public bool Loop = false;

    public bool IsValid { get { return (Clip != null); } }

    public void Initialize(AudioClip clip, float volume = 1, float pitch = 1, bool loop = false)
    {
        Clip = clip;
        Volume = volume;
        Pitch = pitch;
        Loop = loop;
    }
}

[System.Serializable]
public class AudioClipDataList
{
    public AudioClipData[] AudioClips;

    /// <summary>
    /// Returns null without picking if any entry lacks a clip; otherwise each entry is equally
    /// likely, since integer Random.Range excludes the upper bound, e.g. 3 clips give index 0, 1 or
    /// 2.
    /// </summary>
    public AudioClipData GetRandomClip()
    {
        if (!IsDataValid()) return null;

        int rndIndex = Random.Range(0, AudioClips.Length);
        return AudioClips[rndIndex];
    }

    /// <summary>
    /// Stops at the first entry with no clip and logs one error.
    /// </summary>
    bool IsDataValid()
    {
        for (int i = 0; i < AudioClips.Length; i++)
        {
            if (AudioClips[i].Clip == null)
            {
                Debug.LogError("Audio data is not valid!");
                return false;
            }
        }

        return true;
    }
}

/// <summary>
/// Pool slot owned by AudioManager; InUse is the only thing PlayClip checks before reusing it.
/// </summary>
public class PooledAudioSource : MonoBehaviour
{
    public bool InUse;

    public AudioSource ASource;

    private Coroutine m_lockdownRoutine;

    //---------------------------------------------------------------

    public void OnPlay(float length)
    {
        // Restarting the timer on reuse stops an earlier Lockdown from clearing InUse partway
        // through the new clip.
        if (m_lockdownRoutine != null)
            StopCoroutine(m_lockdownRoutine);
        m_lockdownRoutine = StartCoroutine(Lockdown(length));
    }

    /// <summary>
    /// Reserves the source for length scaled seconds, then, if it loops, until it stops playing; a
    /// non-looping source is released at that point even if it is still sounding.
    /// </summary>
    private IEnumerator Lockdown(float length)
    {
        InUse = true;
        yield return new WaitForSeconds(length);
        while (ASource.loop && ASource.isPlaying)
            yield return null;
        InUse = false;
    }
}

public class AudioManager : SingletonBehaviour<AudioManager>
{
    /// <summary>
    /// Raised with no arguments after SetSFXMuted updates the pool; listeners read the mute state
    /// themselves.
    /// </summary>
    public static event System.Action OnSFXMuteChanged;

    private readonly List<PooledAudioSource> m_aSourcePool = new List<PooledAudioSource>();
    /// <summary>
    /// Initial pool size only; PlayClip adds sources beyond this when all are busy, and the pool
    /// never shrinks.
    /// </summary>
    private readonly int m_sfxSourceCount = 10;
    private GameObject m_sfxParent;

	[Header("AudioMixer")]
	public AudioMixer AudioMixer = null;

    [Header("SFX UI")]
    public AudioClipData ButtonHighlight = null;
    public AudioClipData ButtonClick = null;
    public AudioClipData ButtonBack = null;
    public AudioClipData ButtonFail = null;
    
    [Header("SFX Game")] 
    public AudioClipData SoccerKick = null;
    public AudioClipData SoccerKick2 = null;
    public AudioClipData BallOutOfBounds = null;
    public AudioClipData SoccerBounce = null;
    public AudioClipData[] Steps = null;
    public AudioClipData OutOfBounds = null;
    public AudioClipData Landing = null;
    public AudioClipData Jump = null;
    public AudioClipData DoubleJump = null;
    public AudioClipData Goal = null;
    public AudioClipData WinHorn = null;
    public AudioClipData Cheer = null;
    
    [Header("SFX Game Targets")]
    public AudioClipData TargetHit;
    public AudioClipData TargetComplete;
    
    private void OnEnable()
    {
        UI_SettingsBarConfigButton.OnChangeSettings += OnChangeSettings;
        
        StartCoroutine(LoadAudioSettings());
    }

    private void OnDisable()
    {
        UI_SettingsBarConfigButton.OnChangeSettings -= OnChangeSettings;
    }

    /// <summary>
    /// Waits 0.1 unscaled seconds, so it still runs when Time.timeScale is 0, then applies both
    /// saved volumes, defaulting to 10 when nothing is saved.
    /// </summary>
    IEnumerator LoadAudioSettings()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        
        var settingsKey = "music_volume";
        OnChangeSettings(settingsKey, Save.GetInt(settingsKey, 10).ToString());
        settingsKey = "sound_volume";
        OnChangeSettings(settingsKey, Save.GetInt(settingsKey, 10).ToString());
    }

    /// <summary>
    /// Ignores keys that start with neither music nor sound; the key itself is the exposed mixer
    /// parameter name, and a non-integer value makes int.Parse throw.
    /// </summary>
    void OnChangeSettings(string settingsKey, string settingsValue)
    {
        if (!settingsKey.StartsWith("music") && !settingsKey.StartsWith("sound"))
        {
            return;
        }

        int volume = int.Parse(settingsValue);

        // Maps 0–10 linearly onto -80..0 dB: step is -8, so 10 gives 0 dB, 5 gives -40 dB and 0
        // gives -80 dB; values are not clamped, so 12 would give +16 dB.
        float max = -80.0f;
        float step = max / 10.0f;
        float dbValue = max - (volume) * step;
        AudioMixer.SetFloat(settingsKey, dbValue);
    }

    void Start()
    {
        CreateSFXSources();

        //Set Mute
        SetSFXMuted((IsSFXMuted()));
        SetMusicMuted(IsMusicMuted());
    }

    void CreateSFXSources()
    {
        for (int i = 0; i < m_sfxSourceCount; i++)
        {
            CreateNewSFXSource();
        }
    }

    PooledAudioSource CreateNewSFXSource()
    {
        // Sources are created at the scene root with AudioSource defaults; PlayClip sets clip,
        // pitch, volume, loop and routing on every play.
        var go = new GameObject("SFXSource");
        PooledAudioSource pAudio = go.AddComponent<PooledAudioSource>();
        pAudio.ASource = pAudio.gameObject.AddComponent<AudioSource>();
        m_aSourcePool.Add(pAudio);

        return pAudio;
    }

    bool m_mutedTemporarily = false;
    /// <summary>
    /// Muting covers every active AudioSource found, not just the pool, then music through
    /// MusicPlayer.Instance; unmuting restores effects only if IsSFXMuted is false and music only
    /// if IsMusicMuted is false.
    /// </summary>
    public void SetTemporaryMuted(bool muted)
    {
        m_mutedTemporarily = muted;
        
        if (m_mutedTemporarily)
        {
            //Mute all sources
            var allSources = FindObjectsOfType<AudioSource>();
            foreach (AudioSource source in allSources)
            {
                // The MusicPlayer's own source is skipped because music is muted through
                // MusicPlayer.SetMuted instead.
                if (source.GetComponent<MusicPlayer>() != null)
                    continue;
                
                source.mute = true;
            }
            
            // Mute music player
            MusicPlayer.Instance.SetMuted(true);
            return;
        }

        //Unmute all source according to mute state
        if (!IsSFXMuted())
        {
            var allSources = FindObjectsOfType<AudioSource>();
            foreach (AudioSource source in allSources)
            {
                if (source.GetComponent<MusicPlayer>() != null)
                    continue;
                
                source.mute = false;
            }
        }

        //Unmute music if needed
        if (!IsMusicMuted())
            MusicPlayer.Instance.SetMuted(false);
    }

    /// <summary>
    /// Changes only pooled sources, unlike SetTemporaryMuted, which scans the scene.
    /// </summary>
    public void SetSFXMuted(bool muted)
    {
        for (int i = 0; i < m_aSourcePool.Count; i++)
        {
            m_aSourcePool[i].ASource.mute = muted;
        }

        SaveSFXMuted(muted);

        if (OnSFXMuteChanged != null)
            OnSFXMuteChanged();
    }

    public void SetMusicMuted(bool muted)
    {
        // The null check lets this run when no MusicPlayer exists; the save call runs either way.
        if (MusicPlayer.Instance != null)
            MusicPlayer.Instance.SetMuted(muted);

        SaveMusicMuted(muted);
    }

    public AudioSource PlaySFX(AudioClipData aSet)
    {
        if (!IsAudioDataValid(aSet)) return null;

        return PlayClip(aSet.Clip, aSet.Volume, aSet.Pitch, aSet.Loop);
    }

    /// <summary>
    /// An empty array throws, because Random.Range(0, 0) returns 0 and aList[0] is out of range; a
    /// null entry is rejected by PlaySFX with a warning.
    /// </summary>
    public AudioSource PlayRandomAudio(AudioClipData[] aList)
    {
        int rndIndex = Random.Range(0, aList.Length);
        AudioClipData data = aList[rndIndex];
        return PlaySFX(data);
    }

    bool IsAudioDataValid(AudioClipData data)
    {
        if (data == null || data.Clip == null)
        {
            Debug.LogWarning("AudioClipData or data is null!");
            return false;
        }

        return true;
    }

    AudioSource PlayClip(AudioClip clip, float volume, float pitch, bool loop)
    {
        if (clip == null)
        {
            Debug.LogError("Trying to play null audio clip!");
            return null;
        }

        PooledAudioSource pAudio = null;
        // The loop never breaks, so the last free source wins; e.g. with sources 2 and 7 free, 7
        // is used.
        for (int i = 0; i < m_aSourcePool.Count; i++)
        {
            if (!m_aSourcePool[i].InUse)
            {
                pAudio = m_aSourcePool[i];
            }
        }

        // When every source is busy the pool grows by one rather than cutting off a playing sound.
        if (pAudio == null)
        {
            Debug.LogWarning("Creating new Audio Source. There are a lot of simultaneous SFX playing, consider optimizing.");
            pAudio = CreateNewSFXSource();
        }

        pAudio.ASource.clip = clip;
        pAudio.ASource.pitch = pitch;
        pAudio.ASource.volume = volume;
        pAudio.ASource.loop = loop;
        // Spatial blend 0 makes the effect fully 2D; output goes to the first mixer group matching
        // Master/Sound.
        pAudio.ASource.spatialBlend = 0;
        pAudio.ASource.outputAudioMixerGroup = AudioMixer.FindMatchingGroups("Master/Sound")[0];
        pAudio.ASource.Play();
        // Reserves the source for clip.length seconds; the returned AudioSource lets callers stop
        // or fade it, e.g. via FadeAudioSourceVolume.
        pAudio.OnPlay(clip.length);

        return pAudio.ASource;
    }

    public void FadeAudioSourceVolume(AudioSource source, float volFrom, float volTo, float fadeTime)
    {
        StartCoroutine(FadeAudio(source, volFrom, volTo, fadeTime));
    }

    /// <summary>
    /// timer is a 0–1 fraction that grows by deltaTime/fadeTime each frame; with fadeTime 2 and
    /// 0.02 s frames it grows 0.01 per frame, about 100 frames. The last Lerp stops just short of
    /// the target, so volTo is set explicitly afterwards.
    /// </summary>
    IEnumerator FadeAudio(AudioSource source, float volFrom, float volTo, float fadeTime)
    {
        float timer = 0.0f;

        while (timer <= 1.0f)
        {
            source.volume = Mathf.Lerp(volFrom, volTo, timer);
            timer += Time.deltaTime / fadeTime;
            yield return null;
        }

        source.volume = volTo;
    }

    #region Save & Load

    static void SaveSFXMuted(bool muted)
    {
    }

    public static bool IsSFXMuted()
    {
        return false;
    }

    static void SaveMusicMuted(bool muted)
    {
    }

    public static bool IsMusicMuted()
    {
        return false;
    }
    #endregion

}
