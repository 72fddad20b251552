/*
 * Yes/no popup: callers set the title and description keys and the OnAccept and OnCancel
 * callbacks, then show it. Accept sets HasAccepted and fires OnAccept. The cancel button goes
 * through Close, and the close handler clears HasAccepted and fires OnCancel.
 */
using zaltanix.ui;
using System;
using UnityEngine;
using Zaltanix.IdleMarket.UI.Buttons;

namespace Zaltanix.IdleMarket.UI.Popups
{
    public class BinaryChoicePopup : MarketPopup
    {
        /// <summary>
        /// Stores only the key, because the text is produced in ShowInternal, so set keys before
        /// showing.
        /// </summary>
        public string TitleKey
        {
            set { _titleLabel.key = value; }
        }

        public string DescriptionKey
        {
            set { _descriptionLabel.key = value; }
        }

        public bool HasAccepted { get; private set; }

        [SerializeField] private TextLocalize _titleLabel;
        [SerializeField] private TextLocalize _descriptionLabel;
        [SerializeField] private MarketButton _acceptButton;
        [SerializeField] private MarketButton _cancelButton;

        public Action OnAccept;
        public Action OnCancel;

        protected override void SubscribeToEventsInternal()
        {
            _acceptButton.onClick.AddListener(OnAcceptClicked);
            _cancelButton.onClick.AddListener(Close);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            _acceptButton.onClick.RemoveListener(OnAcceptClicked);
            _cancelButton.onClick.RemoveListener(Close);
        }

        protected override DG.Tweening.Sequence ShowInternal(float duration = 0.2f)
        {
            _titleLabel.Localize();
            _descriptionLabel.Localize();
            return base.ShowInternal(duration);
        }

        private void OnAcceptClicked()
        {
            // This handler does not hide the popup itself.
            HasAccepted = true;
            OnAccept?.Invoke();
        }

        protected override void OnCloseButtonClickedInternal()
        {
            HasAccepted = false;
            OnCancel?.Invoke();
        }
    }
}
