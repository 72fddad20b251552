/*
 * Plays the market evolution cutscene: a PlayableDirector timeline framed by transition screens,
 * then a camera fly-over with an overlay showing the new level and its multiplier. Initialize must
 * run first because it caches the director and readies both menus. StartAnimation stores the
 * callbacks, applies the per-level visuals and subscribes to the director's stopped event. When
 * the timeline stops, OnDirectorAnimationFinished runs a second DOTween sequence that swaps
 * cameras, then restores the UI and ambient volume before calling the finish callback. Ambient
 * volume is changed only while that audio category is not muted.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.UI.Evolution;

using DG.Tweening;

using System;

using UnityEngine;
using UnityEngine.Playables;

using Zenject;

namespace Zaltanix.IdleMarket.Evolution
{
    /// <summary>
    /// The director is fetched with GetComponent in Initialize, so the component must sit on this
    /// same GameObject.
    /// </summary>
    [RequireComponent(typeof(PlayableDirector))]
    public class EvolutionAnimationController : MonoBehaviour
    {
        [Inject]
        protected MarketSystem MarketSystem { get; private set; }

        [Inject]
        protected UISystem UISystem { get; private set; }

        [Inject]
        AudioSystem _audioSystem;

        [Header("References")]
        [SerializeField]
        Camera _normalCamera;
        [SerializeField]
        Camera _evolutionCamera;
        [SerializeField]
        EvolutionAnimationMenu _menu;
        [SerializeField]
        EvolutionAnimationOverlayMenu _overlayMenu;
        [SerializeField]
        AudioSource _music;
        [SerializeField]
        EvolutionVisuals[] _visuals;

        [Header("Settings")]
        [SerializeField]
        float _transitionsDuration = 0.2f;
        [SerializeField]
        float _timeToChangeVisuals = 2f;
        [SerializeField]
        float _cameraTravelingDuration = 2f;

        /// <summary>
        /// Kept between StartAnimation and the stopped handler; OnFinished is read later when the
        /// finish sequence ends.
        /// </summary>
        Action OnChangeVisuals;
        Action OnFinished;

        PlayableDirector _director;
        /// <summary>
        /// Taken from the evolution camera on every StartAnimation, and must be set before
        /// ApplyVisuals assigns its clip.
        /// </summary>
        Animation _cameraAnimation;

        public bool IsInitialized { get; private set; }

        #region Public

        /// <summary>
        /// Calling it again does nothing, so the director and menus are prepared once per instance.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _director = GetComponent<PlayableDirector>();

            _menu.Initialize();
            _overlayMenu.Initialize();

            var sq = DOTween.Sequence();

            //Unity doesn't allow prepare without loading the project.
            sq.AppendCallback(() => { _director.Play(); });
            // Lets the timeline run briefly before pausing it again.
            sq.AppendInterval(0.01f);
            sq.AppendCallback(() => { _director.Pause(); });

            IsInitialized = true;
        }

        /// <summary>
        /// Order matters: the camera Animation is fetched before ApplyVisuals, which writes its
        /// clip. The director's stopped event starts the second half of the cutscene, so this
        /// method only begins the timeline and never waits for it.
        /// </summary>
        public void StartAnimation(int evolutionLevel, Action onChangeVisuals = null, Action onFinished = null)
        {
            Debug.Log($"#Evolution# Showing evolution animtion to level {evolutionLevel}");

            // Only sets ambient volume to 0 when the category is not muted; the finish sequence
            // restores it to 1 under the same check.
            if (!_audioSystem.IsMute(AudioSystem.ECategory.AMBIENTE))
            {
                _audioSystem.SetVolume(AudioSystem.ECategory.AMBIENTE, 0, 1);
            }

            _cameraAnimation = _evolutionCamera.GetComponent<Animation>();

            ApplyVisuals(evolutionLevel);

            OnChangeVisuals = onChangeVisuals;
            OnFinished = onFinished;

            // Paired with the unsubscribe in the handler, so each StartAnimation reacts to one
            // stop of the director.
            _director.stopped += OnDirectorAnimationFinished;

            // Tagged with the id "UI" so DOTween can address this sequence by that id.
            Sequence startSequence = DOTween.Sequence().SetId("UI");
            startSequence.Append(UISystem.ShowTransitionScreen(_transitionsDuration));
            startSequence.AppendCallback(() =>
            {
                ShowMenu(0);

                _music.Play();

                _director.Play();
            });
            // Plays the timeline for 0.1 s behind the transition screen, then pauses it while the
            // current menu is hidden, so the first frame is posed before the screen is revealed.
            startSequence.AppendInterval(0.1f);
            startSequence.AppendCallback(() =>
            {
                _director.Pause();
                UISystem.HideCurrentMenu();
            });
            // After the transition clears, the timeline resumes and the onChangeVisuals parameter
            // runs; this reads the argument directly, not the stored field.
            startSequence.Append(UISystem.HideTransitionScreen(_transitionsDuration));
            startSequence.AppendCallback(() => _director.Play());
            startSequence.AppendCallback(() => onChangeVisuals?.Invoke());

            startSequence.Play();

        }

        /// <summary>
        /// Runs when the director stops, sequencing transition, camera fly-over, transition and UI
        /// restore.
        /// </summary>
        private void OnDirectorAnimationFinished(PlayableDirector director)
        {
            // Unsubscribing first keeps a later stop from running this sequence twice.
            _director.stopped -= OnDirectorAnimationFinished;

            Sequence finishSequence = DOTween.Sequence();
            finishSequence.Append(UISystem.ShowTransitionScreen(_transitionsDuration));
            finishSequence.AppendCallback(() =>
            {
                HideMenu(0);
                UISystem.HideMainMenu(0.2f);
                UISystem.HideHeader(0);
                SwitchToEvolutionCamera();
                _cameraAnimation.Play();
                ShowOverlayMenu(0);

            });
            finishSequence.Append(UISystem.HideTransitionScreen(_transitionsDuration));
            finishSequence.AppendCallback(() =>
            {
            });
            // The evolution camera animation plays for _cameraTravelingDuration seconds before the
            // next transition begins.
            finishSequence.AppendInterval(_cameraTravelingDuration);
            finishSequence.Append(UISystem.ShowTransitionScreen(_transitionsDuration));
            finishSequence.AppendCallback(() =>
            {
                HideOverlayMenu(0);
                SwitchToNormalCamera();
            });
            finishSequence.Append(UISystem.HideTransitionScreen(_transitionsDuration));
            finishSequence.AppendCallback(() =>
            {
                UISystem.ShowHeader(0);
                UISystem.ShowMainMenu(0.2f, null);

                // Ambient volume is set to 1 here, not to a stored earlier value.
                if (!_audioSystem.IsMute(AudioSystem.ECategory.AMBIENTE))
                {
                    _audioSystem.SetVolume(AudioSystem.ECategory.AMBIENTE, 1, 1);
                }

                OnFinished?.Invoke();
            });
        }

        #endregion

        #region Private

        void ShowMenu(float duration)
        {
            _menu.gameObject.SetActive(true);
            _menu.ShowAnimated(duration);
        }

        void HideMenu(float duration)
        {
            // Deactivates the menu only once its hide tween completes, so the animation is
            // visible; the overlay uses the same pattern.
            _menu.HideAnimated(duration).OnComplete(() => _menu.gameObject.SetActive(false));
        }

        void ShowOverlayMenu(float duration)
        {
            _overlayMenu.gameObject.SetActive(true);
            _overlayMenu.ShowAnimated(duration);
        }

        void HideOverlayMenu(float duration)
        {
            _overlayMenu.HideAnimated(duration).OnComplete(() => _overlayMenu.gameObject.SetActive(false));
        }

        void SwitchToEvolutionCamera()
        {
            _normalCamera.gameObject.SetActive(false);
            _evolutionCamera.gameObject.SetActive(true);
        }

        void SwitchToNormalCamera()
        {
            _normalCamera.gameObject.SetActive(true);
            _evolutionCamera.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the camera clip and gives the overlay the level and the multiplier that
        /// MarketSystem returns for that level.
        /// </summary>
        void ApplyVisuals(int level)
        {
            var visuals = FindVisuals(level);

            _cameraAnimation.clip = visuals.cameraAnimation;

            _overlayMenu.EvolutionLevel = level;

            var multiplier = MarketSystem.GetEvolutionMultiplier(level);

            _overlayMenu.Multiplier = multiplier;
        }

        /// <summary>
        /// Linear search by evolution level; with entries for levels 1, 2 and 3, asking for 5
        /// returns the level-3 entry through the fallback below.
        /// </summary>
        EvolutionVisuals FindVisuals(int evolution)
        {
            for (int index = 0; index < _visuals.Length; index++)
            {
                if (_visuals[index].evolution == evolution)
                {
                    return _visuals[index];
                }
            }

            // Falls back to the last configured entry when no level matches.
            return _visuals[_visuals.Length - 1];
        }

        #endregion
        #region Structs

        /// <summary>
        /// Inspector entry pairing an evolution level with the camera clip played for it.
        /// </summary>
        [Serializable]
        public struct EvolutionVisuals
        {
            public int evolution;
            public AnimationClip cameraAnimation;
        }

        #endregion
    }
}
