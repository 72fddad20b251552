/*
 * Animates one page dot by scaling its active image: to 1 with an overshooting ease when active,
 * and to 0 when inactive.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Pagination
{
    public class PaginationIndicatorNode : MonoBehaviour
    {
        [SerializeField] private Image _activeIndicator;

        public Sequence AsActive(float duration = 0.4f)
        {
            // The "UI" id lets DOTween find or kill these sequences by id, and returning the
            // sequence lets callers chain or kill it.
            var sequence = DOTween.Sequence().SetId("UI");
            sequence.Append(_activeIndicator.transform.DOScale(1, duration).SetEase(Ease.OutBack));
            return sequence;
        }

        public Sequence AsInactive(float duration = 0.4f)
        {
            var sequence = DOTween.Sequence().SetId("UI");
            sequence.Append(_activeIndicator.transform.DOScale(0, duration));
            return sequence;
        }
    }
}
