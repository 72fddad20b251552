/*
 * Update prompt that replaces the base show and hide animations with a two-step sequence: a
 * background fade and a vertical slide of the content, each taking half the duration. The download
 * button opens the store URL held in the injected game settings.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zaltanix.IdleMarket.UI.Buttons;
using Zenject;
using System;

namespace Zaltanix.IdleMarket.UI.Popups
{
    public class NewVersionPopup : MarketPopup
    {
        [SerializeField] private CanvasGroup _background;
        [SerializeField] private CanvasGroup _content;
        [SerializeField] private TextMeshProUGUI _versionLabel;
        [SerializeField] private MarketButton _downloadButton;

        [Inject] private zaltanix.corebase.GameSettings _gameSettings;

        public string Version
        {
            set
            {
                // Prefixes the label, so "1.4.2" shows as "v1.4.2".
                _versionLabel.text = "v" + value;
            }
        }

        protected override Sequence ShowInternal(float duration = 0.4f)
        {
            var sequence = DOTween.Sequence();
            // Activation is the sequence's first step, so the popup appears only once the sequence
            // starts playing.
            sequence.AppendCallback(() =>
            {
                gameObject.SetActive(true);
            });
            // With the default 0.4, the fade and then the slide with offset -100 each take 0.2.
            sequence.Append(_background.DOFade(1f, duration * 0.5f));
            sequence.Append(UIAnimations.ShowVerticalIn(_content, duration * 0.5f, -100));
            return sequence;
        }

        protected override Sequence HideInternal(float duration = 0.4f)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(UIAnimations.HideVerticalOut(_content, duration * 0.5f, -100, true));
            sequence.Append(_background.DOFade(0f, duration * 0.5f));
            // Deactivation comes last, so the content slide and the fade-out play while the object
            // is still visible.
            sequence.AppendCallback(() => { gameObject.SetActive(false); });
            return sequence;
        }

        protected override void SubscribeToEventsInternal()
        {
            _downloadButton.onClick.AddListener(OnDownloadButtonClicked);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            _downloadButton.onClick.RemoveListener(OnDownloadButtonClicked);
        }

        private void OnDownloadButtonClicked()
        {
            Application.OpenURL(_gameSettings.URL_GOOGLE_PLAY);
        }
    }
}
