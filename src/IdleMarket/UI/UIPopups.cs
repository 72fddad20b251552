using System;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Boosters;
using Zaltanix.IdleMarket.UI.Popups;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// The popups of the screen, kept as a stack: the last one shown is the current one. A popup
    /// is initialized afresh each time it is shown, so it never carries state over from an earlier
    /// use. Its close button hides it; HideCurrentPopup hides it without running its close path.
    /// </summary>
    public class UIPopups : MonoBehaviour
    {
        [SerializeField] private WatchVIPVideoPopup _watchVIPVideoPopup;
        [SerializeField] private BinaryChoicePopup _binaryChoicePopup;
        [SerializeField] private WaitingServerResponsePopup _waitingServerResponsePopup;
        [SerializeField] private LabelPopup _errorPopup;
        [SerializeField] private WatchVideoForBoosterPopup _watchVideoForBoosterPopup;

        private readonly List<MarketPopup> _stack = new List<MarketPopup>();
        private UISystem _uiSystem;

        public MarketPopup CurrentPopup => _stack.Count > 0 ? _stack[_stack.Count - 1] : null;

        public void Initialize(UISystem uiSystem)
        {
            _uiSystem = uiSystem;
        }

        public WatchVIPVideoPopup ShowWatchVIPVideoPopup()
        {
            return ShowPopup(_watchVIPVideoPopup);
        }

        public BinaryChoicePopup ShowBinaryChoicePopup(string titleKey, string descriptionKey, Action onAccept, Action onCancel)
        {
            _binaryChoicePopup.TitleKey = titleKey;
            _binaryChoicePopup.DescriptionKey = descriptionKey;
            _binaryChoicePopup.OnAccept = onAccept;
            _binaryChoicePopup.OnCancel = onCancel;
            return ShowPopup(_binaryChoicePopup);
        }

        public WaitingServerResponsePopup ShowWaitingServerResponsePopup()
        {
            return ShowPopup(_waitingServerResponsePopup);
        }

        public LabelPopup ShowErrorPopup()
        {
            _errorPopup.TitleKey = "ERROR_TITLE";
            _errorPopup.DescriptionKey = "ERROR_DESCRIPTION";
            _errorPopup.OnClose = null;
            return ShowPopup(_errorPopup);
        }

        /// <summary>
        /// The offer is prepared (reward drawn, texts set) before the popup shows.
        /// </summary>
        public WatchVideoForBoosterPopup ShowWatchVideoForBoosterPopup(BoosterType type)
        {
            _watchVideoForBoosterPopup.SetBoosterType(type);
            return ShowPopup(_watchVideoForBoosterPopup);
        }

        public T ShowPopup<T>(T popup) where T : MarketPopup
        {
            popup.Initialize();
            popup.OnCloseButtonClicked.RemoveListener(HideCurrentPopup);
            popup.OnCloseButtonClicked.AddListener(HideCurrentPopup);

            _stack.Add(popup);
            popup.gameObject.SetActive(true);
            popup.Show();
            return popup;
        }

        /// <summary>
        /// Hides the top popup and deactivates it once faded, unless it was shown again meanwhile;
        /// when no popup is left, the open menu gets the focus back.
        /// </summary>
        public void HideCurrentPopup()
        {
            if (_stack.Count == 0)
                return;

            var popup = CurrentPopup;
            _stack.RemoveAt(_stack.Count - 1);
            popup.Hide().OnComplete(() => popup.gameObject.SetActive(_stack.Contains(popup)));

            if (_stack.Count == 0 && _uiSystem.CurrentMenu != null)
                _uiSystem.CurrentMenu.GetFocus();
        }
    }
}
