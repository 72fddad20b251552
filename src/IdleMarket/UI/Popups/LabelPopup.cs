/*
 * Informational popup: the caller sets the title and description keys, which are localized when
 * the popup is shown. Closing runs the base close handling and then the OnClose callback.
 */
using zaltanix.ui;
using System;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Popups
{
    public class LabelPopup : MarketPopup
    {
        public string TitleKey
        {
            set { _titleLabel.key = value; }
        }

        public string DescriptionKey
        {
            set { _descriptionLabel.key = value; }
        }

        [SerializeField] private TextLocalize _titleLabel;
        [SerializeField] private TextLocalize _descriptionLabel;

        public Action OnClose;

        /// <summary>
        /// The popup has no buttons of its own, so there is nothing to subscribe here.
        /// </summary>
        protected override void SubscribeToEventsInternal()
        {
        }

        protected override void UnSubscribeToEventsInternal()
        {
        }

        protected override void OnCloseButtonClickedInternal()
        {
            base.OnCloseButtonClickedInternal();
            OnClose?.Invoke();
        }

        protected override DG.Tweening.Sequence ShowInternal(float duration = 0.2f)
        {
            _titleLabel.Localize();
            _descriptionLabel.Localize();
            return base.ShowInternal(duration);
        }
    }
}
