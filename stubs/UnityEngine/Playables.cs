// Stand-in for Unity's UnityEngine.Playables.PlayableDirector (Timeline), written for this project. Nothing is
// animated: while playing, the director advances its time with the frame loop (game time) and, at the end of
// `duration` (settable here, since no timeline asset gives it; 0 by default), stops and raises `stopped`.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        [NonSerialized] private bool _stopped = true;
        public double duration { get; set; }
        public double time { get; set; }
        public PlayState state { get; private set; } = PlayState.Paused;
        public bool playOnAwake { get; set; } = true;

        public event Action<PlayableDirector> stopped;

        // Starts from the beginning after a stop, resumes after a pause.
        public void Play()
        {
            if (_stopped) time = 0;
            _stopped = false;
            state = PlayState.Playing;
        }
        public void Pause()
        {
            if (state == PlayState.Playing) state = PlayState.Paused;
        }
        public void Stop()
        {
            if (_stopped) return;
            _stopped = true;
            state = PlayState.Paused;
            time = 0;
            stopped?.Invoke(this);
        }

        private void Awake()
        {
            if (playOnAwake) Play();
        }

        private void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}
