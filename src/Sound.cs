/*
 * Plays music and effects, giving each sound its own AudioSource on the main camera and wrapping
 * it in a SoundSource kept in _sources. Every frame Update advances each wrapper and then removes
 * those whose Source has become null after stopping or being muted. Music loops and is only
 * removed after Decay fades it out. The two mute flags are saved to PlayerPrefs and read back in
 * Start.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public class Sound : MonoBehaviour
{
    [UsedImplicitly]
    public AudioClip InGameMusic;
    [UsedImplicitly]
    public AudioClip ButtonSound;
    [UsedImplicitly]
    public AudioClip RotateSound;
    [UsedImplicitly]
    public AudioClip GatherSound;
    [UsedImplicitly]
    public AudioClip MistakeSound;
    [UsedImplicitly]
    public AudioClip AchievementSound;
    [UsedImplicitly]
    public AudioClip FailureSound;


    /// <summary>
    /// Searches the scene on every read; nothing is cached.
    /// </summary>
    public static Sound Instance
    {
        get { return FindObjectOfType<Sound>(); }
    }

    public bool MuteMusic
    {
        get { return _muteMusic; }
        set
        {
            _muteMusic = value;
            // Stored as 1 or 0; Start reads it back as true when the value is greater than zero.
            PlayerPrefs.SetInt("MuteMusic", _muteMusic ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool MuteSounds
    {
        get { return _muteSounds; }
        set
        {
            _muteSounds = value;
            PlayerPrefs.SetInt("MuteSounds", _muteSounds ? 1 : 0);
            PlayerPrefs.Save();
        }
    }


    public void PlayInGameMusic()
    {
        // Starts at half volume. A DecaySpeed of 0.5 per second brings it from 0.5 to 0 in about
        // one second once Decay is called.
        var soundSource = new DecayableSoundSource(InGameMusic, 0.5f, MuteMusic, true) {DecaySpeed = 0.5f};
        _sources.Add(soundSource);
        _inGameMusic = soundSource;
        soundSource.Source.Play();
    }

    public void StopIngameMusic()
    {
        // The field is typed as the base class, so a cast is needed to start the fade; stopping
        // and removal happen in later Update calls.
        if (_inGameMusic != null) ((DecayableSoundSource) _inGameMusic).Decay();
    }

    public void PlayRotateSound()
    {
        PlaySound(RotateSound);
    }

    public void PlayButtonSound()
    {
        PlaySound(ButtonSound);
    }

    public void PlayGatherSound()
    {
        PlaySound(GatherSound);
    }

    public void PlayMistakeSound()
    {
        PlaySound(MistakeSound);
    }

    public void PlayAchievementSound()
    {
        PlaySound(AchievementSound);
    }

    public void PlayFailureSound()
    {
        PlaySound(FailureSound);
    }


    private class SoundSource
    {
        public SoundSource(AudioClip clip, bool mute)
        {
            // Each sound adds a separate component to the camera object; the component is
            // destroyed again in Update.
            Source = Camera.main.gameObject.AddComponent<AudioSource>();
            Source.clip = clip;
            Source.mute = mute;
        }

        public AudioSource Source { get; private set; }

        public virtual void Update()
        {
            // A source created muted is destroyed on its first Update, so a muted effect is
            // dropped almost at once.
            if (!Source.isPlaying || Source.mute)
            {
                Destroy(Source);
                Source = null;
            }
        }
    }

    private class DecayableSoundSource : SoundSource
    {
        private bool _decaying;

        public DecayableSoundSource(AudioClip clip, float volume, bool mute, bool loop)
            : base(clip, mute)
        {
            Source.volume = volume;
            Source.loop = loop;
        }

        public float DecaySpeed { get; set; }

        public void Decay()
        {
            _decaying = true;
        }

        public override void Update()
        {
            // A source that is not decaying skips base.Update, so looping music, even muted, stays
            // until Decay is called.
            if (!_decaying) return;

            Source.volume -= DecaySpeed * Time.deltaTime;
            // Stopping makes isPlaying false, so base.Update destroys the source in the same
            // frame.
            if (Source.volume <= 0.0f) Source.Stop();

            base.Update();
        }
    }


    private readonly List<SoundSource> _sources = new List<SoundSource>();
    private bool _muteMusic;
    private bool _muteSounds;
    private SoundSource _inGameMusic;


    [UsedImplicitly]
    private void Start()
    {
        _muteMusic = PlayerPrefs.GetInt("MuteMusic", 0) > 0;
        _muteSounds = PlayerPrefs.GetInt("MuteSounds", 0) > 0;
    }

    [UsedImplicitly]
    private void Update()
    {
        foreach (var source in _sources)
        {
            source.Update();
        }

        // Dead wrappers are removed one at a time after the foreach, because removing them during
        // iteration would throw. Clearing _inGameMusic keeps StopIngameMusic from casting a
        // removed entry.
        while (true)
        {
            var nullSource = _sources.FirstOrDefault(s => s.Source == null);
            if (nullSource == null) break;
            if (_inGameMusic == nullSource) _inGameMusic = null;
            _sources.Remove(nullSource);
        }
    }

    private void PlaySound(AudioClip clip)
    {
        var source = new SoundSource(clip, MuteSounds);
        _sources.Add(source);
        source.Source.Play();
    }
}
