using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// Screen effects of a reward: a burst of gems, and a gem that flies from where it was earned
    /// to the header's gem counter. The counter itself shows the player's gems (UISystem.Tick).
    /// </summary>
    public class UIEffects : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _gemsExplosion;
        [SerializeField] private RectTransform _flyingGem;
        [SerializeField] private TextMeshProUGUI _flyingGemLabel;
        [SerializeField] private RectTransform _gemsCounter;
        [SerializeField] private float _flightDuration = 0.6f;

        public void ShowGemsExplosion()
        {
            _gemsExplosion.Play();
        }

        /// <summary>
        /// origin is an anchored position beside the counter's; Vector2.zero is the screen centre.
        /// </summary>
        public void AddGemsAnimated(int amount, Vector2 origin)
        {
            _flyingGemLabel.text = "+" + amount;
            _flyingGem.anchoredPosition = origin;
            _flyingGem.gameObject.SetActive(true);
            _flyingGem.DOAnchorPos(_gemsCounter.anchoredPosition, _flightDuration)
                .SetId("UI")
                .OnComplete(() => _flyingGem.gameObject.SetActive(false));
        }
    }
}
