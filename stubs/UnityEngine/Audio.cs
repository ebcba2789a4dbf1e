// Stand-in for the Unity engine: AudioClip and AudioSource. Nothing is heard; a source tracks what it plays.
using System;

namespace UnityEngine;

/// <summary>A sound clip from a placeholder file; 1 second long.</summary>
public class AudioClip : Object
{
    public float length => 1f;
}

/// <summary>
/// Plays clips: isPlaying while a clip runs (in unscaled time, for its length, or until Stop when it loops).
/// </summary>
public class AudioSource : Behaviour
{
    [SerializeField] private AudioClip m_Clip;
    [SerializeField] private float m_Volume = 1f;
    [SerializeField] private bool m_Loop;
    [SerializeField] private bool m_PlayOnAwake = true;
    [SerializeField] private bool m_Mute;
    private bool playing;
    private float startTime;
    private float oneShotEnd = -1f;

    public AudioClip clip { get => m_Clip; set => m_Clip = value; }
    public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
    public bool loop { get => m_Loop; set => m_Loop = value; }
    public bool mute { get => m_Mute; set => m_Mute = value; }
    public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

    public bool isPlaying
    {
        get
        {
            if (!isActiveAndEnabled) return false;
            if (Time.unscaledTime < oneShotEnd) return true;
            return playing && m_Clip != null && (m_Loop || Time.unscaledTime - startTime < m_Clip.length);
        }
    }

    internal override void EngineEnable()
    {
        if (m_PlayOnAwake && m_Clip != null) Play();
    }

    internal override void EngineDisable() { playing = false; }

    public void Play()
    {
        playing = true;
        startTime = Time.unscaledTime;
    }

    public void Stop()
    {
        playing = false;
        oneShotEnd = -1f;
    }

    public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
    {
        if (clip == null) return;
        oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + clip.length);
    }
}
