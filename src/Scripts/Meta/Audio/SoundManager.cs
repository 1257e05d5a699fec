/*
 * Plays sound effects from a pool of AudioSources found on this object and its children, and adds
 * a new source when none is free. Effect loudness is set on the mixer's "sfxVolume" parameter,
 * mapped through _volumeCurve from the profile's SoundVolume.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
public class SoundManager : SceneSingleton<SoundManager>
{
    [SerializeField] private AudioMixer _mixer;
    [SerializeField] private AnimationCurve _volumeCurve;
    private List<AudioSource> _audioSources;
    
    private Profile _profile;
    
    protected override void Init()
    {
        _profile = ProfileManager.I.GetActiveProfile();
        // GetComponentsInChildren also returns a source on this object itself. Sources added later
        // by GetAudioSource join this same list.
        _audioSources = new List<AudioSource>(GetComponentsInChildren<AudioSource>());
        if (_profile != null)
        {
            _mixer.SetFloat("sfxVolume", _volumeCurve.Evaluate(_profile.SoundVolume));
            return;
        }
        else
        {
            // Without a profile, the raw value 1 is written and the curve is bypassed.
            _mixer.SetFloat("sfxVolume", 1f);
        }
    }
    
    public void SetSoundVolume(float volume)
    {
        _mixer.SetFloat("sfxVolume", _volumeCurve.Evaluate(volume));
    }
    
    public AudioSource PlaySound(AudioClip clip, float pitchMin = 0.75f, float volume = -1f, bool bypassPause = false)
    {
        var source = GetAudioSource(clip);
        // Each play gets a random pitch from pitchMin up to 1, for example 0.75 to 1 with the
        // default.
        source.pitch = Random.Range(pitchMin, 1f);
        source.ignoreListenerPause = bypassPause;
        source.clip = clip;
        // When volume is -1, the source keeps whatever volume it already had, which may have been
        // set by an earlier call.
        if (volume != -1f)
        {
            source.volume = volume;
        }
        // Stopping first makes a reused source restart from the beginning.
        source.Stop();
        source.Play();
        return source;
    }
    
    public void ToggleAllSounds(bool pause = false)
    {
        foreach (var source in _audioSources)
        {
            if (pause)
            {
                source.Pause();
                continue;
            }
            
            source.UnPause();
        }
    }
    
    /// <summary>
    /// Clearing the clip by default returns the source to the "free" state that GetAudioSource
    /// looks for.
    /// </summary>
    public void StopSound(AudioSource source, bool removeClip = true)
    {
        if (source == null)
        {
            return;
        }
        
        source.Stop();
        if (removeClip)
        {
            source.clip = null;
        }
    }
    
    /// <summary>
    /// Tries three things in order. First an idle source already holding this clip, then an idle
    /// source with no clip, then a newly added source. An idle source that still holds a different
    /// clip is never reused.
    /// </summary>
    private AudioSource GetAudioSource(AudioClip clip)
    {
        var src = _audioSources.FirstOrDefault(s => s.clip == clip && !s.isPlaying);
        if (src != null)
        {
            return src;
        }
        
        foreach (var source in _audioSources)
        {
            if (source.isPlaying)
            {
                continue;
            }
            if (source.clip != null)
            {
                continue;
            }
            return source;
        }
        
        src = gameObject.AddComponent<AudioSource>();
        // New sources output to the first mixer group matching "Master".
        src.outputAudioMixerGroup = _mixer.FindMatchingGroups("Master")[0];
        src.ignoreListenerPause = false;
        src.playOnAwake = false;
        src.spatialBlend = 0.0f;
        src.Stop();
        _audioSources.Add(src);
        return src;
    }
}
