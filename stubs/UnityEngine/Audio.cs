// Stand-in for the Unity engine, which no registry serves: clips are blank placeholders with a
// name and a length, and a source prints what it plays.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>
        /// A one-shot ends after its clip; a looping source plays until Stop.
        /// </summary>
        public bool isPlaying
        {
            get { return _playing && (loop || Time.time - _startTime < clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
            Engine.Log.WriteLine("sound: " + clip.name + (mute ? " (muted)" : ""));
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
