/*
 * Keeps a progress slider floating over one employee's spot on a generator, converting a world
 * position to canvas coordinates every LateUpdate. AssociateWith binds the widget to a generator
 * and employee index and caches the parent canvas size that ConvertWorldToCanvasPoint needs, so it
 * must run before the widget is placed on screen. When the widget is unbound through Clean, or
 * when the slider is full, it is parked far off the canvas at (-5000, 5000) rather than disabled.
 * Show and Hide return DOTween sequences tagged "Gameplay" that fade and scale the widget.
 */
using Zaltanix.IdleMarket.Generators;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Widgets
{
    [RequireComponent(typeof(CanvasGroup))]
    public class EmployeeProgressWidget : MonoBehaviour
    {
        #region Fields

        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Vector2 _offset;

        public Camera RaycastCamera;

        private Vector2 _uiOffset;
        private RectTransform _canvasRect;

        private enum GENERATOR_TYPE { CHECKOUT, OTHER}
        private GENERATOR_TYPE eGeneratorType;

        private RectTransform _rect;

        #endregion

        #region Getters / Setters

        public GeneratorView Generator { get; private set; }
        public int EmployeeIndex { get; private set; }

        #endregion

        #region Unity's methods

        protected void LateUpdate()
        {
            var newPos = new Vector2(-5000f, 5000f);

            if (_rect == null)
            {
                _rect = GetComponent<RectTransform>();
            }

            // A full slider means no progress, because SetProgress stores the inverse value, so
            // work that is fresh or finished is parked off screen.
            if (Generator == null || EmployeeIndex == -1 || _progressSlider.value >= 1f)
            {
                _rect.anchoredPosition = newPos;
            }
            else 
            {
                if (eGeneratorType == GENERATOR_TYPE.CHECKOUT)
                {
                    // Checkout generators use their visual element's position plus a fixed upward
                    // canvas shift of 164 units, not the per-employee table position and _offset.
                    newPos = ConvertWorldToCanvasPoint(Generator.VisualElement.transform.position) + new Vector2(0f, 164f);
                }
                else   
                {
                    newPos = ConvertWorldToCanvasPoint(Generator.GetTablePositionByEmployee(EmployeeIndex));
                    newPos += _offset;
                    // A converted point of exactly (0, 0) counts as having no table position, and
                    // the widget is parked off screen.
                    if (newPos == _offset)
                    {
                        newPos = new Vector2(-5000f, 5000f);
                    }
                }

            _rect.anchoredPosition = newPos;
            }
        }

        #endregion

        #region Public methods

        public void AssociateWith(GeneratorView generator, int employeeIndex)
        {
            Generator = generator;
            EmployeeIndex = employeeIndex;
            _progressSlider.value = 1f;

            var canvas = GetComponentInParent<Canvas>();
            _canvasRect = canvas.GetComponent<RectTransform>();
            _uiOffset = new Vector2(_canvasRect.sizeDelta.x / 2f, _canvasRect.sizeDelta.y / 2f);

            eGeneratorType = GENERATOR_TYPE.OTHER;
            // A case-sensitive substring match on the GameObject name decides which layout is
            // used.
            if (Generator.gameObject.name.Contains("Checkout"))
            {
                eGeneratorType = GENERATOR_TYPE.CHECKOUT;
            }
        }

        public void Clean()
        {
            Generator = null;
            EmployeeIndex = -1;
        }

        public void SetProgress(float value)
        {
            // The value is inverted: 0.25 sets the slider to 0.75, and 0 sets it to 1, which
            // LateUpdate treats as hidden.
            _progressSlider.value = 1f - value;
        }

        public Sequence Show(float duration = 0.2f)
        {
            var CanvasGroup = GetComponent<CanvasGroup>();
            var RectTransform = GetComponent<RectTransform>();
            Sequence sequence = DOTween.Sequence();
            sequence.SetId("Gameplay");
            sequence.Append(CanvasGroup.DOFade(1f, duration));
            sequence.Insert(0f, RectTransform.DOScale(Vector3.one, duration));
            return sequence;
        }

        public Sequence Hide(float duration = 0.2f)
        {
            var CanvasGroup = GetComponent<CanvasGroup>();
            var RectTransform = GetComponent<RectTransform>();
            Sequence sequence = DOTween.Sequence();
            sequence.SetId("Gameplay");

            // A duration of zero or less snaps the scale to zero at once and returns an empty
            // sequence, leaving the alpha unchanged.
            if (duration > 0f)
            {
                sequence.Append(CanvasGroup.DOFade(0f, duration));
                sequence.Insert(0f, RectTransform.DOScale(Vector3.zero, duration));
            }
            else
            {
                RectTransform.localScale = Vector3.zero;
            }

            return sequence;
        }

        #endregion

        #region Private and protected methods

        private Vector2 ConvertWorldToCanvasPoint(Vector3 worldPoint)
        {
            var viewportPoint = (Vector2)(RaycastCamera != null ? RaycastCamera : Camera.main).WorldToViewportPoint(worldPoint);
            // Viewport coordinates run from 0 to 1, so scaling by the canvas size and subtracting
            // half of it centres the result. On a 1080x1920 canvas, viewport (0.5, 0.5) gives
            // (540, 960) minus (540, 960), which is (0, 0).
            return new Vector2(viewportPoint.x * _canvasRect.sizeDelta.x, viewportPoint.y * _canvasRect.sizeDelta.y) - _uiOffset;
        }

        #endregion
    }
}
