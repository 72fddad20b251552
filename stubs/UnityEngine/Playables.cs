// Stand-in for Unity's UnityEngine.Playables.PlayableDirector (Timeline), written for this project. Nothing is
// animated: the director advances its time with the frame loop while playing and, at the end of `duration`
// (settable here, since no timeline asset gives it), stops and raises `stopped` (wrap mode None), loops or holds.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }

    public class PlayableAsset : ScriptableObject
    {
        public virtual double duration { get; set; }
    }

    public class PlayableDirector : Behaviour
    {
        [NonSerialized] private bool _stopped = true;
        private double _duration = -1;
        public PlayableAsset playableAsset { get; set; }
        public double duration { get => _duration >= 0 ? _duration : playableAsset?.duration ?? 0; set => _duration = value; }
        public double time { get; set; }
        public double initialTime { get; set; }
        public PlayState state { get; private set; } = PlayState.Paused;
        public bool playOnAwake { get; set; } = true;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            if (state == PlayState.Playing) return;
            if (_stopped) time = initialTime;
            _stopped = false;
            state = PlayState.Playing;
            played?.Invoke(this);
        }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Pause()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            paused?.Invoke(this);
        }
        public void Resume() => Play();
        public void Stop()
        {
            if (_stopped) return;
            _stopped = true;
            state = PlayState.Paused;
            time = initialTime;
            stopped?.Invoke(this);
        }
        public void Evaluate() { }
        public void RebuildGraph() { }

        private void Awake()
        {
            if (playOnAwake && enabled) Play();
        }

        private void Update()
        {
            if (state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual) return;
            time += timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            if (time < duration) return;
            if (extrapolationMode == DirectorWrapMode.Loop && duration > 0) time %= duration;
            else if (extrapolationMode == DirectorWrapMode.Hold) time = duration;
            else Stop();
        }
    }
}
