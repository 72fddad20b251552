/*
 * Colours the child Strip components under the header container in alternating even and odd
 * colours, by their order, and animates them as one group. Initialize must run first, because it
 * fills the strip array that SetColors, Expand and Shrink all read. Calling those earlier throws
 * on the null array. Expand and Shrink insert each strip's tween at time zero, so all strips move
 * together inside the one sequence they return.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    public class BackgroundStrips : MonoBehaviour
    {
        #region Fields

        [Header("References")] [SerializeField] private Transform _headerStripsContainer;

        [Header("Parameters")] public Color evenColor;
        public Color oddColor;

        private Strip[] _strips;

        #endregion
        
        #region Public methods

        public void Initialize()
        {
            _strips = _headerStripsContainer.GetComponentsInChildren<Strip>();

            for (var i = 0; i < _strips.Length; i++)
            {
                _strips[i].Initialize();
                // Index parity picks the colour: strips 0, 2 and 4 get evenColor, and strips 1 and
                // 3 get oddColor.
                _strips[i].color = (i % 2 == 0) ? evenColor : oddColor;
            }

            foreach (Strip strip in _strips)
            {
                strip.Initialize();
            }
        }
        
        public void SetColors(Color evenColor, Color oddColor, float duration = 0.2f)
        {
            // Storing the new colours keeps them in step with later Expand and Shrink calls, which
            // recolour the strips instantly.
            this.evenColor = evenColor;
            this.oddColor = oddColor;

            for (var i = 0; i < _strips.Length; i++)
            {
                if (i % 2 == 0)
                {
                    _strips[i].ChangeColor(evenColor, duration);
                }
                else
                {
                    _strips[i].ChangeColor(oddColor, duration);
                }
            }
        }

        public Sequence Expand(float height, float duration = 0.2f)
        {
            Sequence sequence = DOTween.Sequence();

            for (var i = 0; i < _strips.Length; i++)
            {
                _strips[i].color = (i % 2 == 0) ? evenColor : oddColor;
                sequence.Insert(0f, _strips[i].Expand(height, duration));
            }

            return sequence;
        }
        
        public Sequence Shrink(float height, float duration = 0.2f)
        {
            Sequence sequence = DOTween.Sequence();

            for (int i = _strips.Length - 1; i >= 0; i--)
            {
                _strips[i].color = (i % 2 == 0) ? evenColor : oddColor;
                sequence.Insert(0f, _strips[i].Shrink(height, duration));
            }

            return sequence;
        }

        #endregion
    }
}
