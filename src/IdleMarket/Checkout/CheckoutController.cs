/*
 * Runs a checkout counter as a generator: customers join a shared queue in the model, and the one
 * at its head is served once it reaches its spot. Tick switches between waiting and processing;
 * processing time comes from the generator's production, and a boost ends the current sale at
 * once. Ending a sale tells the market to check the customer out, removes them, has the rest move
 * up and publishes checkout events on the message bus.
 */
using Zaltanix.Core.Game.Audio;
using UnityEngine;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zenject;

namespace Zaltanix.IdleMarket.Checkout
{
    public class CheckoutController : GeneratorControllerBase
    {
        private enum ePhase
        {
            WAITING, PROCESSING
        }

        [Inject] private MarketSystem       _marketSystem;
        [Inject] private AudioSystem        _audioSystem;
        /// <summary>
        /// Offset between queue spots: the customer at index i stands at customer position 0 plus
        /// this vector times i.
        /// </summary>
        [SerializeField] private Vector3    displacementQueue;

        private ePhase  _phase;
        private float   processingTimeLeft;
        /// <summary>
        /// Countdown that limits how often the progress widget is redrawn.
        /// </summary>
        private float   _nextUpdateWidget;
        AudioSource     _audioSource;

        private float _processingDuration;

        public GeneratorView GeneratorView => _view as GeneratorView;

        public override void Init(GeneratorModel model)
        {
            base.Init(model);
            _phase = ePhase.WAITING;

            _audioSource = GetComponentInChildren<AudioSource>();
        }

        /// <summary>
        /// A level of zero counts as not built; with MaxQueue 4 and four queued customers this
        /// returns false.
        /// </summary>
        public bool CanPlaceNew()
        {
            if (_model.level > 0 && _model.queueCheckout.Count < _model.MaxQueue)
                return true;

            return false;
        }

        /// <summary>
        /// Only queues the customer and tells them to enter; unlike SetPeopleOnQueue, it sets no
        /// queue position.
        /// </summary>
        public void Place(PeopleController man)
        {
            _model.queueCheckout.Add(man);

            man.EnterCheckout(this);
        }

        /// <summary>
        /// Looks the customer up by id; one not found in the queue gets Vector3.zero.
        /// </summary>
        public Vector3 GetPositionInQueue(int man)
        {
            for (int i = 0; i < _model.queueCheckout.Count; i++)
            {
                if (_model.queueCheckout[i].GetId() == man)
                {
                    return _view.GetCostumerPosition(0) + displacementQueue * i;
                }
            }
            return Vector3.zero;
        }

        public void SetPeopleOnQueue(PeopleController man)
        {
            _model.queueCheckout.Add(man);
            man.EnterCheckout(this);
            man.SetOnCheckout(GetPositionInQueue(man.GetModel().id));
            // RefreshQueue runs only for the first queued customer, re-sending EnterCheckout to
            // everyone in the queue.
            if(_model.queueCheckout.Count == 1)
                RefreshQueue();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            switch (_phase)
            {
                case ePhase.WAITING:
                    {
                        // Processing waits until the head customer is physically in checkout
                        // position, not merely queued.
                        if (_model.queueCheckout.Count > 0 && _model.queueCheckout[0].InCheckoutPosition())
                            StartProcessing();
                    }
                    break;
                case ePhase.PROCESSING:
                    {
                        processingTimeLeft -= deltaTime;
                        if (processingTimeLeft <= 0f)
                            EndProcessing();
                        else
                        {
                            _nextUpdateWidget -= deltaTime;
                            UpdateProcessing();
                        }
                    }
                    break;
            }
        }

        public double GetCurrentProduction()
        {
            return _model.GetCurrentProduction();
        }

        private void RefreshQueue()
        {
            foreach(PeopleController man in _model.queueCheckout)
            {
                man.EnterCheckout(this);
            }
        }
        
        private void StartProcessing()
        {
            _phase                  = ePhase.PROCESSING;
            // Duration is 60 divided by production, so a production of 30 gives 2 seconds. A boost
            // gives 0, and the next Tick ends the sale before UpdateProcessing could divide by
            // that zero.
            _processingDuration     = _model.IsBoosted ? 0f : 60f / (float)_model.GetCurrentProduction();
            processingTimeLeft      = _processingDuration;

            GeneratorView.StartProduction(0);
            // The first widget update comes after 0.05 seconds, later ones every 0.1 seconds.
            _nextUpdateWidget       = 0.05f;
            MessageBus.Notify(new PeopleCheckoutStartedEvent());
        }

        private void UpdateProcessing()
        {
            // Fraction of time remaining, falling from 1 towards 0; with 2 seconds total and 0.5
            // left it is 0.25.
            float percentage = processingTimeLeft / _processingDuration;
            if (_nextUpdateWidget <= 0f)
            {
                GeneratorView.UpdateProductionStatus(0, percentage);
                _nextUpdateWidget += 0.1f;
            }
        }

        /// <summary>
        /// The head customer is taken before removal, so the events still name the person who paid.
        /// </summary>
        private void EndProcessing()
        {
            var man = _model.queueCheckout[0];
            _marketSystem.Checkout(man.GetId());
            _model.queueCheckout.RemoveAt(0);
            RefreshQueue();
            _phase = ePhase.WAITING;
            GeneratorView.EndProduction(0);
            MessageBus.Notify(new PeopleCheckoutFinishedEvent());
            MessageBus.Notify(new PeoplePayInCheckoutEvent(man, this));
        }

        /// <summary>
        /// A sale already in progress finishes immediately; a waiting counter is left alone.
        /// </summary>
        protected override void OnBoostStarted()
        {
            if (_phase == ePhase.PROCESSING)
                EndProcessing();
        }

        void PlayRandomCheckout()
        {
            // Random.Range on integers excludes the maximum, so values 0 to 5 (6 of 100) pick the
            // happy sound and suffixes run from 1 to 4.
            string waveType = Random.Range(0, 100) <= 5 ? "happy_client_" : "cash_register_";

            int rand        = Random.Range(1, 5);
            string wave     = waveType + rand;

            // Fetched again here in case Init has not run or found no AudioSource yet.
            if (_audioSource == null)
                _audioSource = GetComponentInChildren<AudioSource>();

            _audioSource.clip = _audioSystem.FindClip(wave, AudioSystem.ECategory.WORLD);
            _audioSource.Play();
        }
    }
}
