/*
 * Plays effects and looping music from two AudioSources on one object kept across scene loads, and
 * toggles mute and music.
 */
using UnityEngine;

namespace BeltezaGames
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance { get; private set; }
        public AudioClip button;
        public AudioClip fail;
        public AudioClip music;
        private AudioSource soundSource;
        private AudioSource musicSource;

        void Awake()
        {
            // One is kept across scene loads, so a reloaded scene's copy removes itself.
            if (Instance != null)
            {
                // Returns before Instance is set, so the kept copy stays the one in use.
                DestroyImmediate(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);
            soundSource = gameObject.AddComponent<AudioSource>();
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
        }

        void Start()
        {
            // The music starts here rather than in Awake, because AddComponent runs Awake before
            // the music clip field is assigned.
            musicSource.clip = music;
            musicSource.Play();
        }

        public void PlaySound(AudioClip clip, bool interruptPrevious, float volume)
        {
            if (interruptPrevious)
            {
                // interruptPrevious stops the effect source before the new clip plays, as it does
                // for the fail sound.
                soundSource.Stop();
            }
            soundSource.PlayOneShot(clip, volume);
        }

        public void ToggleMute()
        {
            soundSource.mute = !soundSource.mute;
            // Music mute follows effect mute, so the two are equal after any toggle.
            musicSource.mute = soundSource.mute;
        }

        public bool IsMuted()
        {
            return soundSource.mute;
        }

        public void ToggleMusic()
        {
            // Turning music off stops playback instead of muting, so it stays separate from mute.
            if (musicSource.isPlaying)
            {
                musicSource.Stop();
            }
            else
            {
                musicSource.Play();
            }
        }

        public bool IsMusicOff()
        {
            return !musicSource.isPlaying;
        }
    }
}
