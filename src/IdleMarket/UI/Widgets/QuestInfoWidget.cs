/*
 * Shows a short notice with text and an icon, slides it into place, and hides it again two seconds
 * later. ShowInfo stops any pending timer before showing, so each call restarts the two-second
 * countdown. Show kills a running hide tween, which would otherwise deactivate the fresh notice.
 * Hide ends by deactivating the object.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class QuestInfoWidget : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public TextMeshProUGUI label;
        public Image icon;
        public RectTransform rectTransform;
        private float duration = 0.2f;
        private float positionY = -220;
        /// <summary>
        /// Hide lifts the notice by this much from positionY, so with the defaults it moves from
        /// -220 to -112 before fading out.
        /// </summary>
        private float offsetY = 108;

        private Coroutine _waitAndHideCoroutine;

        public void ShowInfo(string text, Sprite sprite)
        {
            label.text = text;
            icon.sprite = sprite;
            if (_waitAndHideCoroutine != null)
            {
                StopCoroutine(_waitAndHideCoroutine);
                _waitAndHideCoroutine = null;
            }

            Show();

            // Show activates this object, but a coroutine still cannot start if a parent is
            // inactive. In that case the notice is hidden at once rather than left up with no
            // timer.
            if (gameObject.activeInHierarchy)
            {
                _waitAndHideCoroutine = StartCoroutine(WaitAndHide());
            }
            else
            {
                Hide();
            }
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(2f);
            Hide();
        }

        private void Show()
        {
            // A hide still playing would deactivate this notice when it completes.
            DOTween.Kill(this);
            gameObject.SetActive(true);

            var sequence = DOTween.Sequence();
            sequence.SetId("UI");
            
            // Appended steps run one after another: snap to y 0, pause 0.05 s, slide down to
            // positionY, then fade in. With the default duration that takes about 0.45 s.
            sequence.Append(rectTransform.DOAnchorPosY(0, 0));
            sequence.Append(canvasGroup.DOFade(positionY - offsetY, 0));
            sequence.AppendInterval(0.05f);
            
            sequence.Append(rectTransform.DOAnchorPosY(positionY, duration));
            sequence.Append(canvasGroup.DOFade(1, duration));
            // The ease is set on the whole sequence, so OutBack shapes its overall timeline rather
            // than each tween separately.
            sequence.SetEase(Ease.OutBack);
        }
        
        public void Hide()
        {
            var sequence = DOTween.Sequence();
            // Targeting this lets Show find and kill the hide by its target before its OnComplete
            // deactivates the object.
            sequence.SetId("UI").SetTarget(this);

            sequence.Append(rectTransform.DOAnchorPosY(positionY, 0));
            sequence.Append(canvasGroup.DOFade(1, 0));
            
            sequence.AppendInterval(0.05f);
            
            sequence.Append(rectTransform.DOAnchorPosY(positionY+offsetY, duration));
            sequence.Append(canvasGroup.DOFade(0, duration));
            
            // Deactivation happens only when the full hide sequence completes, about 0.45 s after
            // Hide is called.
            sequence.SetEase(Ease.OutBack).OnComplete(HideInmediatly);
        }

        public void HideInmediatly()
        {
            gameObject.SetActive(false);
        }
    }
}
