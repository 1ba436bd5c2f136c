// Stand-in for Unity's audio and animation types (UnityEngine: AudioSource, AudioClip, AudioReverbZone, Animator,
// RuntimeAnimatorController, AnimationClip, AnimatorStateInfo; UnityEngine.Audio: AudioMixer, AudioMixerSnapshot).
// Components keep their state (clip, volume, isPlaying, animator parameters, the state last played) and simulate
// nothing: no sound is heard and no animation plays. Written from what src/ calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public bool UnloadAudioData() { return true; }
    }

    public class AudioSource : Behaviour
    {
        float m_volume = 1f;

        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        /// <summary>Unity keeps the volume between 0 and 1.</summary>
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        /// <summary>True from Play until Stop; a clip never ends by itself here.</summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioReverbZone : Behaviour { }

    public class AnimationClip : Object
    {
        public float length { get { return 0f; } }
    }

    /// <summary>A blank controller: the animation assets are not loaded, so it has no clips.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        readonly string m_name;
        readonly float m_normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime) { m_name = name; m_normalizedTime = normalizedTime; }

        public float normalizedTime { get { return m_normalizedTime; } }
        public bool IsName(string name) { return m_name != null && (m_name == name || "Base Layer." + m_name == name); }
    }

    /// <summary>Parameters are kept and read back, Play records the state and its time; nothing plays, no transition happens.</summary>
    public class Animator : Behaviour
    {
        // Read-only so that Instantiate gives the copy its own (fresh) parameters, as Unity re-initialises them.
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        string m_state;
        float m_normalizedTime;

        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();

        public void SetTrigger(string name) { m_parameters[name] = true; }
        public void ResetTrigger(string name) { m_parameters[name] = false; }
        public void SetBool(string name, bool value) { m_parameters[name] = value; }
        public bool GetBool(string name) { return m_parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { m_parameters[name] = value; }
        public int GetInteger(string name) { return m_parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { m_parameters[name] = value; }

        /// <summary>Without a time, a state already current keeps its time (as in Unity) and another one starts at 0.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = stateName == m_state ? m_normalizedTime : 0f;
            m_state = stateName;
            m_normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_state, m_normalizedTime); }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed parameters are kept and read back; nothing is mixed.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>Game time of the last TransitionTo and its duration (recorded only).</summary>
        internal float m_transitionAt = -1f, m_transitionTime;

        public void TransitionTo(float timeToReach) { m_transitionAt = Time.time; m_transitionTime = timeToReach; }
    }
}
