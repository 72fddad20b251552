/*
 * Alert driven by an Animator through the IsVisible bool. Initialize first jumps the Hide state to
 * its end, so the alert starts hidden without animating out.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Utils
{
    public class WorldNotificationAlert : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        public void Initialize()
        {
            _animator.Play("Hide", 0, 1f);
            Hide();
        }
        
        public void Show()
        {
            _animator.SetBool("IsVisible", true);
        }

        public void Hide()
        {
            _animator.SetBool("IsVisible", false);
        }
    }
}
