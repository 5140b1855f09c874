/*
 * Plays one music track on a single AudioSource, with an optional non-looping intro, a crossfade
 * when the track changes, fade-outs and mute. Every change runs as a coroutine that rewrites the
 * clip, loop flag and volume on that one source. AudioManager mutes and unmutes it through
 * SetMuted.
 */
using System.Collections;
using UnityEngine;

public class MusicPlayer : SingletonBehaviour<MusicPlayer>
{
    public AudioSource m_source;

    public void SetMuted(bool mute)
    {
        m_source.mute = mute;
    }

    /// <summary>
    /// If music is already playing it crossfades (1 s out, 1 s in) and ignores the intro arguments;
    /// otherwise it starts the track, with the intro first if playIntro is set.
    /// </summary>
    public void PlayMusic(AudioClipData music, AudioClipData intro = null, bool playIntro = false)
    {
        if (m_source.isPlaying)
        {
            StartCoroutine(ChangeMusic(music, 1.0f));
        }
        else
        {
            if (playIntro)
            {
                StartCoroutine(PlayIntro(intro, music));
            }
            else
            {
                m_source.volume = music.Volume;
                m_source.clip = music.Clip;
                m_source.loop = true;
                m_source.Play();
            }
        }
    }

    /// <summary>
    /// The intro plays at full volume without looping; the looping track starts only once the
    /// source stops, which is checked every frame.
    /// </summary>
    IEnumerator PlayIntro(AudioClipData intro, AudioClipData music)
    {
        m_source.volume = 1;
        m_source.clip = intro.Clip;
        m_source.loop = false;
        m_source.Play();

        while (m_source.isPlaying)
        {
            yield return null;
        }

        m_source.clip = music.Clip;
        m_source.loop = true;
        m_source.Play();
    }

    /// <summary>
    /// Fading to 0 stops the source inside FadeMusic, so Play is needed again; the loop flag from
    /// the previous track is kept.
    /// </summary>
    IEnumerator ChangeMusic(AudioClipData music, float fadeTime)
    {
        yield return FadeMusic(m_source.volume, 0f, fadeTime);

        m_source.clip = music.Clip;
        m_source.Play();

        yield return FadeMusic(0f, music.Volume, fadeTime);
    }

    public void FadeOut(float fadeTime)
    {
        StartCoroutine(FadeMusic(m_source.volume, 0.0f, fadeTime));
    }

    /// <summary>
    /// timer is a normalized 0–1 fraction like AudioManager.FadeAudio; a target of 0 or less also
    /// stops playback, which FadeOut relies on.
    /// </summary>
    IEnumerator FadeMusic(float from, float to, float fadeTime)
    {
        float timer = 0.0f;
        while (timer < 1.0f)
        {
            m_source.volume = Mathf.Lerp(from, to, timer);
            timer += Time.deltaTime / fadeTime;
            yield return null;
        }

        m_source.volume = to;

        if (to <= 0.0f)
            m_source.Stop();
    }

    public bool IsPlaying()
    {
        return m_source.isPlaying;
    }

    public bool IsMusicMuted()
    {
        return m_source.mute;
    }

    public void StopMusic(bool fade)
    {
        if (m_source.isPlaying)
        {
            if (fade)
            {
                StartCoroutine(StopMusic(1.0f));
            }
            else
            {
                m_source.Stop();
            }
        }
    }

    /// <summary>
    /// Overload told apart by parameter type; the public bool version starts this with a 1 s fade.
    /// </summary>
    IEnumerator StopMusic(float fadeTime)
    {
        yield return FadeMusic(m_source.volume, 0f, fadeTime);
        m_source.Stop();
    }
}
