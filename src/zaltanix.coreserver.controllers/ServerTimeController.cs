using System;
using UnityEngine;
using Zaltanix.Messaging;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.controllers
{
    /// <summary>
    /// The game server's clock: the server's time at the first request, moved on by this machine's
    /// clock. Sends a SecondElapsedEvent on the bus for each second of game time.
    /// </summary>
    public class ServerTimeController : MonoBehaviour
    {
        public class SecondElapsedEvent : IMessageBusEvent
        {
        }

        private class CallServerTime : CallBase
        {
            public int time;

            public CallServerTime()
            {
                command = "/Server/Time";
            }
        }

        [Inject] private IMessageBus _messageBus;

        private bool _isSynchronized;
        private long _offset;
        private float _secondTime;

        public int GetServerTimestamp()
        {
            if (!_isSynchronized)
            {
                var call = new CallServerTime();
                call.Send(() => _offset = call.time - LocalTimestamp());
                _isSynchronized = true;
            }

            return (int)(LocalTimestamp() + _offset);
        }

        private static long LocalTimestamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private void Update()
        {
            _secondTime += Time.deltaTime;
            while (_secondTime >= 1f)
            {
                _secondTime -= 1f;
                _messageBus.Notify(new SecondElapsedEvent());
            }
        }
    }
}
