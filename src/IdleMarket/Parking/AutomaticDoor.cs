/*
 * Keeps a door open for a fixed time after anything enters its trigger collider, driving the
 * Animator's "IsOpen" bool. Each Open restarts the timer, so repeated entries keep it open; a door
 * opened at 10 s with a 2 s duration closes on the first frame at or after 12 s.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking
{
    public class AutomaticDoor : MonoBehaviour
    {
        [SerializeField]
        private float _openDuration = 2f;

        [SerializeField]
        private Animator _animator;

        private float _lastOpenTime;

        public bool IsOpen { get; private set; }

        public void Open()
        {
            IsOpen = true;
            _lastOpenTime = Time.time;
            _animator.SetBool("IsOpen", true);
        }

        public void Close()
        {
            IsOpen = false;
            _animator.SetBool("IsOpen", false);
        }

        private void Update()
        {
            if (!IsOpen)
            {
                return;
            }

            if (Time.time >= _lastOpenTime + _openDuration)
            {
                Close();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            Open();
        }
    }
}
