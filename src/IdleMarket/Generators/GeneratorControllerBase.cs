using Zaltanix.Messaging;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// Controller of one market zone (shop, checkout or parking), taken from the "gameplay" pool. It keeps
    /// the zone's model, drives its view (a GeneratorViewBase on the same object or a child) and counts
    /// down boosts.
    /// </summary>
    public class GeneratorControllerBase : MonoBehaviour
    {
        [Inject] protected IMessageBus MessageBus { get; private set; }

        protected GeneratorModel _model;
        protected GeneratorViewBase _view;

        private float _boostTimeLeft;

        public GeneratorViewBase View => _view;
        public GeneratorModel Model => _model;

        public virtual void Init(GeneratorModel model)
        {
            _model = model;
            _view = GetComponentInChildren<GeneratorViewBase>(true);
            _view.Init(model);
        }

        /// <returns>True when the level change swapped the visual prefab.</returns>
        public virtual bool BuildOrLevelUp()
        {
            return RefreshVisuals();
        }

        public virtual bool RefreshVisuals()
        {
            return _view.RefreshVisuals();
        }

        public void SetPosition(Transform position)
        {
            _view.SetPosition(position);
        }

        public virtual void Reset()
        {
            _view.Reset();
        }

        public virtual void Tick(float deltaTime)
        {
            if (!_model.IsBoosted)
            {
                return;
            }

            _boostTimeLeft -= deltaTime;
            if (_boostTimeLeft <= 0f)
            {
                _model.IsBoosted = false;
                _view.FinishBoost();
            }
        }

        public void StartBoost(float duration)
        {
            _boostTimeLeft = duration;
            _model.IsBoosted = true;
            _view.StartBoost();
            OnBoostStarted();
        }

        protected virtual void OnBoostStarted()
        {
        }
    }
}
