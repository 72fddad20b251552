using UnityEngine;

namespace Zaltanix.IdleMarket.UI
{
    /// <summary>
    /// Sits on the world camera. While both priority bounds are set (the market's cameraBound1 and
    /// cameraBound2 points), the camera is kept on the ground box that they span.
    /// </summary>
    public class WorldCameraMovement : MonoBehaviour
    {
        public Transform priorityBound1;
        public Transform priorityBound2;

        private void LateUpdate()
        {
            if (priorityBound1 == null || priorityBound2 == null)
                return;

            var a = priorityBound1.position;
            var b = priorityBound2.position;
            var position = transform.position;

            position.x = Mathf.Clamp(position.x, Mathf.Min(a.x, b.x), Mathf.Max(a.x, b.x));
            position.z = Mathf.Clamp(position.z, Mathf.Min(a.z, b.z), Mathf.Max(a.z, b.z));
            transform.position = position;
        }
    }
}
