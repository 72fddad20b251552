/*
 * UI label showing the market model's elapsed time. It is redrawn each time the server time
 * controller publishes its second-elapsed event. The subscription goes through the message bus
 * that Zenject injects and is removed in the unsubscribe hook. ShowInternal does nothing.
 */
using UnityEngine;
using TMPro;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI;
using Zenject;

namespace Zaltanix.IdleMarket.Utils
{
    using Messaging;
    using Core.Game.Utils.ExtensionMethods;
    using zaltanix.coreserver.controllers;
    
    public class Timer : DisplayerBase<MarketModel>
    {
        protected override void SubscribeToEventsInternal()
        {
            MessageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            MessageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(OnSecondElapsedEvent);
        }

        [Inject] protected IMessageBus MessageBus { get; private set; }

        [SerializeField] private TextMeshProUGUI _label;

        protected override void ShowInternal(MarketModel element)
        {
        }

        public override void Refresh()
        {
            // Formats the model's elapsedTime with ToShortReadableTime, passing -1 and the unit
            // bounds SECONDS and DAYS.
            _label.text = model.elapsedTime.ToShortReadableTime(-1, TIME_UNIT.SECONDS, TIME_UNIT.DAYS);
        }

        private void OnSecondElapsedEvent(IMessageBusEvent eventData)
        {
            Refresh();
        }
    }
}
