// Stand-in for Unity's audio: AudioClip (a name and a length), AudioSource (plays a clip until its
// length has passed in unscaled time, scaled by pitch, unless it loops; frozen while AudioListener.pause
// unless it ignores that pause), AudioListener.pause, and UnityEngine.Audio's AudioMixer (named float
// parameters) and AudioMixerGroup. No sound is made: the playing state is kept so it can be read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int _samples;
        private int _frequency;

        private AudioClip() { }

        public float length => _frequency > 0 ? (float)_samples / _frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private static readonly TickList<AudioSource> _sources = new TickList<AudioSource>(s => s.Tick(), s => !s._destroyed);

        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private float _pitch = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private bool _ignoreListenerPause;
        [SerializeField] private float _spatialBlend;
        [SerializeField] private AudioMixerGroup _outputAudioMixerGroup;
        private bool _playing;
        private bool _paused;
        private bool _wasActive;
        private float _time;

        public AudioSource() => _sources.Add(this);

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get => _pitch; set => _pitch = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public bool playOnAwake { get => _playOnAwake; set => _playOnAwake = value; }
        public bool ignoreListenerPause { get => _ignoreListenerPause; set => _ignoreListenerPause = value; }
        public float spatialBlend { get => _spatialBlend; set => _spatialBlend = Mathf.Clamp01(value); }
        public AudioMixerGroup outputAudioMixerGroup { get => _outputAudioMixerGroup; set => _outputAudioMixerGroup = value; }

        /// <summary>True from Play until the clip's length has passed (or Stop); false while paused.</summary>
        public bool isPlaying => _playing && !_paused;

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _playing = _clip != null;
            _paused = false;
            _time = 0f;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _time = 0f;
        }

        public void Pause() => _paused = _playing;

        public void UnPause() => _paused = false;

        private void Tick()
        {
            bool active = isActiveAndEnabled;
            if (active != _wasActive)
            {
                _wasActive = active;
                if (!active) Stop();
                else if (_playOnAwake && _clip != null) Play();
                return;
            }
            if (!isPlaying || (AudioListener.pause && !_ignoreListenerPause)) return;
            if (_clip == null)
            {
                Stop();
                return;
            }
            _time += Time.unscaledDeltaTime * Math.Abs(_pitch);
            if (_time < _clip.length - 1e-5f) return;
            if (_loop && _clip.length > 0) _time %= _clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; }
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> _groups = new List<AudioMixerGroup>();

        private AudioMixer() { }

        /// <summary>Stand-in only: a mixer with a "Master" group and these exposed parameters, at 0.</summary>
        public static AudioMixer Create(string name, params string[] exposedParameters)
        {
            var mixer = new AudioMixer { name = name };
            mixer._groups.Add(new AudioMixerGroup(mixer, "Master"));
            foreach (var parameter in exposedParameters) mixer._parameters[parameter] = 0f;
            return mixer;
        }

        /// <summary>False (and nothing set) when no parameter of that name is exposed.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!_parameters.ContainsKey(name)) return false;
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);

        /// <summary>The groups whose name contains the sub-path.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            _groups.Where(g => string.IsNullOrEmpty(subPath) || g.name.Contains(subPath)).ToArray();
    }
}
