/*
 * Wraps a Unity UI Slider so that values set through this component play an optional particle
 * effect, but only when the new value is higher than the current one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Sliders
{
    [RequireComponent(typeof(Slider))]
    public class MarketSlider : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private ParticleSystem _onValueChangedFx;


        public bool interacable { get { return _slider.interactable; } }


        public float value
        {
            get
            {
                return _slider.value;
            }
            set
            {
                // This check runs before the assignment, because afterwards the slider already
                // holds the new value; an equal or lower value, such as 0.5 to 0.3, plays nothing.
                if(value > _slider.value)
                {
                    OnValueChanged(value);
                        
                }
                _slider.value = value;
            }
        }

        protected virtual void OnValueChanged(float value)
        {
            if(_onValueChangedFx != null)
            {
                _onValueChangedFx.Play();
            }
        }
    }
}
