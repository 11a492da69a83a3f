// Plain stand-in for the game engine's audio: clips with a length and sources that keep what they
// started. No sound is made; isPlaying follows game time against the clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        internal readonly List<AudioClip> played = new List<AudioClip>();
        double playingUntil = double.MinValue;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying => Time.now < playingUntil;

        public void Play()
        {
            if (clip == null) return;
            played.Add(clip);
            playingUntil = loop ? double.MaxValue : Time.now + clip.length;
        }

        public void Stop() => playingUntil = double.MinValue;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            played.Add(clip);
            if (Time.now + clip.length > playingUntil) playingUntil = Time.now + clip.length;
        }
    }
}
