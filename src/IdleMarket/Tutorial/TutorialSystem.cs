/*
 * Tracks each tutorial's progress as a number of completed steps kept in PlayerPrefs, decides from
 * that progress and the market state whether a tutorial may start, and starts one by activating
 * its PlayMaker FSM's GameObject. Only one tutorial runs at a time: StartTutorial records it and
 * sets the user model's flag, and FinishTutorial marks all of its steps done and clears both. The
 * other public methods are small helpers for a running tutorial: dialog, pointers, black cover,
 * pause, camera and input locks, and a camera slide, several of which report completion through a
 * callback. LateUpdate keeps the UI pointer on its target and drives the camera's slide or follow
 * each frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Selection;
using Zaltanix.IdleMarket.UI;
using zaltanix.corebase.user;
using zaltanix.input;
using Zenject;

namespace Zaltanix.IdleMarket.Tutorial
{
    /// <summary>
    /// Keeps the progress of every tutorial (one Tutorial record per ETutorial, saved in
    /// PlayerPrefs under its ProgressId), starts a tutorial by activating its PlayMaker FSM, and
    /// offers the FSM actions the dialog, pointers, black cover, camera and input locks.
    /// </summary>
    public class TutorialSystem : MonoBehaviour
    {
        /// <summary>
        /// Pairs a tutorial id with its FSM; StartTutorial finds the pair by Id.
        /// </summary>
        [Serializable]
        public class TutorialGraph
        {
            public ETutorial Id;
            // Its GameObject stays inactive until the tutorial starts.
            public PlayMakerFSM Fsm;
        }

        /// <summary>
        /// One progress record per tutorial, found by Id with List.Find; if an id appears twice,
        /// the first match is used.
        /// </summary>
        [SerializeField] private List<Tutorial> _tutorials = new List<Tutorial>();
        [SerializeField] private List<TutorialGraph> _graphs = new List<TutorialGraph>();
        [SerializeField] private TutorialDialog _dialog;
        [SerializeField] private Transform _uiPointer;
        [SerializeField] private Transform _worldPointer;
        [SerializeField] private CanvasGroup _blackCover;

        [Inject] private GameplaySystem _gameplaySystem;
        [Inject] private MarketSystem _marketSystem;
        [Inject] private UISystem _uiSystem;
        [Inject] private SelectSystem _selectSystem;
        [Inject] private FilteredInputModule _inputModule;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        /// <summary>
        /// Null while no tutorial runs; StartTutorial sets it and FinishTutorial clears it.
        /// </summary>
        private ETutorial? _runningTutorial;

        /// <summary>
        /// While set, LateUpdate puts the UI pointer on this object plus _uiPointerOffset every
        /// frame.
        /// </summary>
        private GameObject _uiPointerTarget;
        private Vector2 _uiPointerOffset;

        /// <summary>
        /// Followed in LateUpdate every frame, except while a MoveCamera slide is running, which
        /// takes priority.
        /// </summary>
        private Transform _cameraTarget;
        /// <summary>
        /// Slide state for MoveCamera: start and end positions, elapsed and total time, and the
        /// callback run once on arrival.
        /// </summary>
        private bool _isCameraMoving;
        private Vector3 _cameraMoveFrom;
        private Vector3 _cameraMoveTo;
        private float _cameraMoveTime;
        private float _cameraMoveDuration;
        private Action _onCameraArrived;

        public bool IsAnyTutorialRunning => _runningTutorial.HasValue;

        /// <summary>
        /// Read fresh each time, so it always refers to the current main camera.
        /// </summary>
        private Transform CameraTransform => Camera.main.transform;

        /// <summary>
        /// Reads the saved progress of every tutorial, keeping the furthest step reached.
        /// </summary>
        public void SyncWithServer()
        {
            foreach (Tutorial tutorial in _tutorials)
            {
                // The maximum keeps progress from going backwards: a stored value below the
                // in-memory one is ignored, and a missing key reads as 0.
                tutorial.LastCompletedStep = Mathf.Max(tutorial.LastCompletedStep, PlayerPrefs.GetInt(tutorial.ProgressId, 0));
            }
        }

        /// <summary>
        /// Completes the tutorials whose goal the market already reached, and every tutorial
        /// before them, so a player who is past a tutorial is not taught it again.
        /// </summary>
        public void CompleteFinishedTutorials()
        {
            // Enum.GetValues returns the values in ascending order, so after the loop this holds
            // the highest tutorial whose goal is reached.
            ETutorial? lastReached = null;
            foreach (ETutorial id in Enum.GetValues(typeof(ETutorial)))
            {
                if (IsGoalReached(id))
                {
                    lastReached = id;
                }
            }

            if (!lastReached.HasValue)
            {
                return;
            }

            foreach (Tutorial tutorial in _tutorials)
            {
                // Relies on ETutorial's order. For example, if only a checkout was upgraded,
                // lastReached is UpgradeCheckout, and Basic, UpgradeShop, UpgradeParking and
                // UpgradeCheckout are all completed; Basic has no goal of its own and is only
                // completed this way.
                if (tutorial.Id <= lastReached.Value && !tutorial.IsCompleted)
                {
                    tutorial.LastCompletedStep = tutorial.Steps;
                    // Only tutorials that were not yet completed are written.
                    Save(tutorial);
                }
            }
        }

        private bool IsGoalReached(ETutorial id)
        {
            MarketModel model = _marketSystem.GetModel();
            switch (id)
            {
                // A zone counts toward these goals only once its level is above 1; owning it is
                // not enough.
                case ETutorial.UpgradeShop:
                    foreach (var zone in model.zones.Values)
                    {
                        if (zone.isShop && zone.level > 1) return true;
                    }
                    return false;
                case ETutorial.UpgradeParking:
                    return _marketSystem.GetParkingModel().level > 1;
                case ETutorial.UpgradeCheckout:
                    foreach (var zone in model.zones.Values)
                    {
                        if (zone.isCheckout && zone.level > 1) return true;
                    }
                    return false;
                case ETutorial.MoneyVans:
                    return _marketSystem.GetStatistic("TRUCKS_COLLECTED", 0) > 0;
                case ETutorial.BuildBackery:
                    return _marketSystem.IsShopBuilt("BAKERY");
                case ETutorial.Evolution:
                    return model.evolution > 0;
                default:
                    return false;
            }
        }

        public bool IsCompleted(ETutorial id)
        {
            return Find(id).IsCompleted;
        }

        /// <summary>
        /// True when no tutorial runs, this one is not completed and the market allows it: the
        /// bakery tutorial waits until the bakery can be bought, the evolution one until the
        /// evolution can be bought.
        /// </summary>
        public bool ShouldStartTutorial(ETutorial id)
        {
            // A running tutorial blocks all others, so no more than one runs at a time.
            if (IsAnyTutorialRunning || IsCompleted(id))
            {
                return false;
            }

            switch (id)
            {
                case ETutorial.BuildBackery:
                    return _marketSystem.CanBuildBakery;
                case ETutorial.Evolution:
                    return _marketSystem.CanEvolveMarket;
                default:
                    return true;
            }
        }

        public bool ShouldStartAnyTutorial()
        {
            // Returns at the first tutorial, in enum order, that could start.
            foreach (ETutorial id in Enum.GetValues(typeof(ETutorial)))
            {
                if (ShouldStartTutorial(id))
                {
                    return true;
                }
            }
            return false;
        }

        public void StartTutorial(ETutorial id)
        {
            Debug.Log("#Tutorial# Starting tutorial " + id);
            // The running id and the user flag are set before the FSM object is activated, so
            // IsAnyTutorialRunning is already true when it activates.
            _runningTutorial = id;
            _userModel.isTutorialRunning = true;
            // List.Find gives null when no graph has this id, so every tutorial that can start
            // needs an entry in _graphs.
            _graphs.Find(graph => graph.Id == id).Fsm.gameObject.SetActive(true);
        }

        public void CompleteStep(ETutorial id, int step)
        {
            Tutorial tutorial = Find(id);
            // The maximum means a step reported out of order never lowers progress: completing
            // step 2 after step 4 keeps 4.
            tutorial.LastCompletedStep = Mathf.Max(tutorial.LastCompletedStep, step);
            Save(tutorial);
        }

        public void FinishTutorial(ETutorial id)
        {
            Debug.Log("#Tutorial# Finished tutorial " + id);
            Tutorial tutorial = Find(id);
            // Sets the record to its full step count, the same value CompleteFinishedTutorials
            // uses.
            tutorial.LastCompletedStep = tutorial.Steps;
            Save(tutorial);

            _runningTutorial = null;
            _userModel.isTutorialRunning = false;
        }

        private Tutorial Find(ETutorial id)
        {
            return _tutorials.Find(tutorial => tutorial.Id == id);
        }

        private void Save(Tutorial tutorial)
        {
            // PlayerPrefs.Save writes to disk at once instead of waiting for a normal quit.
            PlayerPrefs.SetInt(tutorial.ProgressId, tutorial.LastCompletedStep);
            PlayerPrefs.Save();
        }

        public void ShowDialog(string messageKey, string messageSheet, TutorialDialog.Face face, Action onLineDispatched)
        {
            // The text comes from Language.Get by key and sheet; TutorialDialog runs
            // onLineDispatched when the player taps the fully typed line.
            _dialog.Show(Language.Get(messageKey, messageSheet), face, onLineDispatched);
        }

        public void HideDialog(Action onHidden)
        {
            _dialog.Hide(onHidden);
        }

        public void ShowUiPointer(GameObject target, Vector2 offset)
        {
            // Stored so that LateUpdate keeps the pointer on the target as it moves;
            // PlaceUiPointer also places it right away.
            _uiPointerTarget = target;
            _uiPointerOffset = offset;
            _uiPointer.gameObject.SetActive(true);
            PlaceUiPointer();
        }

        public void HideUiPointer()
        {
            _uiPointerTarget = null;
            _uiPointer.gameObject.SetActive(false);
        }

        private void PlaceUiPointer()
        {
            // The offset is added in the same world units as the target's position, so an offset
            // of (0, 50) puts the pointer 50 units above the target.
            _uiPointer.position = _uiPointerTarget.transform.position + new Vector3(_uiPointerOffset.x, _uiPointerOffset.y, 0f);
        }

        public void ShowWorldPointer(Vector3 worldPosition, Action onShown)
        {
            _worldPointer.position = worldPosition;
            _worldPointer.gameObject.SetActive(true);
            // The callback runs at once, because showing the pointer has no animation.
            onShown();
        }

        public void HideWorldPointer(Action onHidden)
        {
            _worldPointer.gameObject.SetActive(false);
            onHidden();
        }

        public void ShowBlackCover(float duration, Action onDone)
        {
            _blackCover.gameObject.SetActive(true);
            // Activated before fading in, so the cover is visible as its alpha rises; onDone runs
            // when the tween completes.
            _blackCover.DOFade(1f, duration).OnComplete(() => onDone());
        }

        public void HideBlackCover(float duration, Action onDone)
        {
            // Deactivated only after the fade, so the cover stays on screen until it is fully
            // transparent.
            _blackCover.DOFade(0f, duration).OnComplete(() =>
            {
                _blackCover.gameObject.SetActive(false);
                onDone();
            });
        }

        public void PauseSystems()
        {
            _gameplaySystem.Pause();
        }

        public void ResumeSystems()
        {
            _gameplaySystem.Resume();
        }

        public void LockCamera()
        {
            // Disables the world camera movement component, so the player cannot move the view.
            _uiSystem.WorldCameraMovement.enabled = false;
        }

        public void UnlockCamera()
        {
            _uiSystem.WorldCameraMovement.enabled = true;
        }

        public void LockInput(string clickableObjectName)
        {
            // While the filter is on, SelectSystem ignores any tapped object whose name is not
            // clickableObjectName.
            _inputModule.isFilterEnabled = true;
            _inputModule.clickableObject = clickableObjectName;
        }

        public void LockInputToGeneratorType(SelectController.eType generatorType)
        {
            // Narrows SelectSystem to one type of object; it works together with LockInput's name
            // filter.
            _selectSystem.AllowedType = generatorType;
        }

        public void UnlockInput()
        {
            _inputModule.isFilterEnabled = false;
            // Clears both the name filter and the type filter at once.
            _selectSystem.AllowedType = null;
        }

        public void LockCameraOnElement(GameObject sceneElement)
        {
            // Following starts at the next LateUpdate and continues until
            // UnlockCameraFromSceneElement, pausing during any MoveCamera slide.
            _cameraTarget = sceneElement.transform;
        }

        public void UnlockCameraFromSceneElement()
        {
            _cameraTarget = null;
        }

        /// <summary>
        /// Slides the camera, keeping its height and angle, until it looks at focusPoint.
        /// </summary>
        public void MoveCamera(Vector3 focusPoint, float duration, Action onArrived)
        {
            // Start and end are fixed here; LateUpdate interpolates between them whatever else
            // moves the camera meanwhile.
            _cameraMoveFrom = CameraTransform.position;
            _cameraMoveTo = GetCameraPositionFocusing(focusPoint);
            _cameraMoveTime = 0f;
            _cameraMoveDuration = duration;
            _onCameraArrived = onArrived;
            _isCameraMoving = true;
        }

        /// <summary>
        /// Finds where the camera's forward ray meets the horizontal plane at focusPoint's height,
        /// then shifts the camera by the difference, keeping its height and rotation. Example: a
        /// camera at (0,10,0) facing (0,-0.5,0.866) hits y=0 at (0,0,17.32), so focusing (4,0,10)
        /// moves it to (4,10,-7.32).
        /// </summary>
        private Vector3 GetCameraPositionFocusing(Vector3 focusPoint)
        {
            Vector3 position = CameraTransform.position;
            Vector3 forward = CameraTransform.forward;
            Vector3 currentFocus = position + forward * ((focusPoint.y - position.y) / forward.y);
            return position + (focusPoint - currentFocus);
        }

        public CarController SpawnCar()
        {
            return _marketSystem.CreateRandomCar();
        }

        private void LateUpdate()
        {
            if (_uiPointerTarget != null)
            {
                PlaceUiPointer();
            }

            if (_isCameraMoving)
            {
                _cameraMoveTime += Time.deltaTime;
                // A duration of zero or less jumps straight to t = 1, so the camera lands at once
                // and the callback still runs.
                float t = _cameraMoveDuration > 0f ? Mathf.Clamp01(_cameraMoveTime / _cameraMoveDuration) : 1f;
                // SmoothStep eases in and out: t = 0.5 stays 0.5, while t = 0.25 becomes 0.15625.
                CameraTransform.position = Vector3.Lerp(_cameraMoveFrom, _cameraMoveTo, Mathf.SmoothStep(0f, 1f, t));
                if (t >= 1f)
                {
                    // Cleared before the callback, so a callback that calls MoveCamera again
                    // starts a new slide instead of having it cancelled.
                    _isCameraMoving = false;
                    _onCameraArrived();
                }
            }
            else if (_cameraTarget != null)
            {
                // The target is refocused every frame, so the camera tracks it while it moves.
                CameraTransform.position = GetCameraPositionFocusing(_cameraTarget.position);
            }
        }
    }
}
