/*
 * Plays one looping music clip through a mixer-routed AudioSource and swaps the clip when
 * LevelManager reports that a restaurant scene has loaded or unloaded. Loudness is driven through
 * the mixer's exposed "musicVolume" parameter, and GetVolume maps a volume setting onto that
 * parameter through _volumeCurve. Each switch runs as a coroutine. It waits for an active profile,
 * can fade the parameter down to -80, changes and plays the clip, can fade back up, and then sets
 * the parameter from the profile's music volume. The event subscriptions made in Init are removed
 * in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
public class MusicManager : SceneSingleton<MusicManager>
{
    public enum MusicSwitchType { Immediate, Fade }
    
    [SerializeField] private AudioMixer _mixer;
    [SerializeField] private AudioSource _musicAudioSource;
    [SerializeField] private List<AudioClip> _musicCollection;
    [SerializeField] private AnimationCurve _volumeCurve;
    public List<AudioClip> MusicCollection => _musicCollection; 
    private Profile _profile;
    
    protected override void Init()
    {
        _profile = ProfileManager.I.GetActiveProfile();
        
        // The music keeps playing while AudioListener.pause is set, so pausing the game does not
        // silence it.
        _musicAudioSource.ignoreListenerPause = true;
        _musicAudioSource.spatialBlend = 1.0f;
        _musicAudioSource.loop = true;
        
        LevelManager.OnLevelSceneLoaded += SwitchMusic;
        LevelManager.OnLevelSceneUnloaded += PlayMenuMusic;
    }
    
    public void Resume()
    {
        _musicAudioSource.UnPause();
    }
    
    public void Pause()
    {
        _musicAudioSource.Pause();
    }
    
    /// <summary>
    /// Both arguments are ignored; the signature only has to match OnLevelSceneUnloaded. Clip 0 is
    /// the menu music and it starts without a fade.
    /// </summary>
    public void PlayMenuMusic(int arg1, int arg2)
    {
        PlayMusic(_musicCollection[0], MusicSwitchType.Immediate);
    }
    
    private void SwitchMusic(BaseLevelConfig config)
    {
        // Index 0 of the collection holds the menu music, so restaurant n uses clip n + 1. For
        // example, current_restaurant 2 selects clip 3. The mixer's current value becomes the
        // fade-in target.
        var currentRestaurant = (int)ProfileManager.GetDataFromActiveProfile("current_restaurant")!;
        _mixer.GetFloat("musicVolume", out var musicVolume);
        PlayMusic(_musicCollection[currentRestaurant + 1], MusicSwitchType.Fade, musicVolume);
    }
    
    /// <summary>
    /// Use this for random music playing. Async.
    /// </summary>
    private void SwitchMusicRandomly(BaseLevelConfig config)
    {
        var randIndex = Random.Range(0, _musicCollection.Count);
        _mixer.GetFloat("musicVolume", out var musicVolume);
        PlayMusic(_musicCollection[randIndex], MusicSwitchType.Fade, musicVolume);
    }
    
    public void SetMusicVolume(float volume)
    {
        _mixer.SetFloat("musicVolume", GetVolume(volume));
    }
    
    public void PlayMusic(AudioClip music, MusicSwitchType musicSwitchType, float volume = -1f)
    {
        // A volume of -1 means "not given". The profile's MusicVolume is used instead, or 1 when
        // there is no profile yet.
        StartCoroutine(SwitchMusic(music, musicSwitchType, volume == -1 ? (_profile != null ? _profile.MusicVolume : 1f): volume));
    }
    
    /// <summary>
    /// Builds an ease-in-out curve from the parameter's current value to targetVolume over duration
    /// seconds. It samples the curve about every 0.02 s of real time, so 0.2 s gives roughly ten
    /// steps. Unscaled time lets it run while Time.timeScale is 0.
    /// </summary>
    public IEnumerator StartFade(float duration, float targetVolume)
    {
        var currentTime = 0f;
        _mixer.GetFloat("musicVolume", out var start);
        var curve = AnimationCurve.EaseInOut(0f, start, duration, targetVolume);
        while (currentTime < duration)
        {
            currentTime += Time.unscaledDeltaTime;
            var newVal = curve.Evaluate(currentTime);
            _mixer.SetFloat("musicVolume", newVal);
            yield return new WaitForSecondsRealtime(0.02f);
        }
    }

    private IEnumerator SwitchMusic(AudioClip music, MusicSwitchType musicSwitchType, float volume)
    {
        // Init may run before any profile exists, so the switch waits for one.
        yield return (new WaitWhile(() => ProfileManager.I.GetActiveProfile() == null));
        _profile = ProfileManager.I.GetActiveProfile();
        if (musicSwitchType == MusicSwitchType.Fade)
        {
            StartCoroutine(StartFade(0.2f, -80f));
            // Polls until the fade-out started above reaches -80, and only then changes the clip.
            while (_mixer.GetFloat("musicVolume", out var musicVolume) && musicVolume > -80f)
            {
                yield return new WaitForSecondsRealtime(0.02f);
            }
        }
        
        _musicAudioSource.clip = music;
        _musicAudioSource.Play();
        
        if (musicSwitchType == MusicSwitchType.Fade)
        {
            // The fade-in starts from the curve's value at zero, not from -80.
            _mixer.SetFloat("musicVolume", GetVolume(0f));
            StartCoroutine(StartFade(0.2f, volume));
            while (_mixer.GetFloat("musicVolume", out var musicVolume) && musicVolume < volume)
            {
                yield return new WaitForSecondsRealtime(0.02f);
            }
        }
        // Once the fades finish, the parameter settles on the curve-mapped profile volume,
        // whatever the fade target was.
        _mixer.SetFloat("musicVolume", GetVolume(_profile.MusicVolume));
    }
    
    /// <summary>
    /// Music pauses when the application loses focus and resumes when focus returns.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Resume();
            return;
        }
        
        Pause();
    }

    protected override void OnDestroy()
    {
        LevelManager.OnLevelSceneUnloaded -= PlayMenuMusic;
        LevelManager.OnLevelSceneLoaded -= SwitchMusic;
        base.OnDestroy();
    }

    private float GetVolume(float volume)
    {
        return _volumeCurve.Evaluate(volume);
    }
}
