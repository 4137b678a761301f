// Stand-in for Cinema Director's Cutscene (CinemaDirector): plays by frame time for Duration and then fires CutsceneFinished.
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        public enum CutsceneState
        {
            Inactive,
            Playing,
            PreviewPlaying,
            Scrubbing,
            Paused
        }

        public float Duration = 1f;
        public bool ResetCharactorAnim;
        public bool ResetMapCameraOrthographicByMoveAction;

        public event CutsceneHandler CutsceneFinished;

        public CutsceneState State { get; private set; }

        public float RunningTime { get; private set; }

        public CharacterTrackGroup[] CharacterTrackGroups
        {
            get { return GetComponentsInChildren<CharacterTrackGroup>(); }
        }

        public void Play()
        {
            if (State == CutsceneState.Paused)
            {
                State = CutsceneState.Playing;
                return;
            }
            if (State == CutsceneState.Playing) return;
            RunningTime = 0;
            State = CutsceneState.Playing;
        }

        public void Pause()
        {
            if (State != CutsceneState.Playing) return;
            State = CutsceneState.Paused;
        }

        public void Resume()
        {
            if (State == CutsceneState.Paused)
            {
                State = CutsceneState.Playing;
            }
        }

        public void Replay()
        {
            State = CutsceneState.Inactive;
            Play();
        }

        public void Skip()
        {
            if (State == CutsceneState.Inactive) return;
            RunningTime = Duration;
            Finish();
        }

        public void Update()
        {
            if (State != CutsceneState.Playing) return;
            RunningTime += Time.deltaTime;
            if (RunningTime >= Duration)
            {
                RunningTime = Duration;
                Finish();
            }
        }

        private void Finish()
        {
            State = CutsceneState.Inactive;
            if (CutsceneFinished != null) CutsceneFinished(this, new CutsceneEventArgs());
        }
    }
}
