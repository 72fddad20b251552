/*
 * Moves a car along a list of points at a fixed speed, turning it to face its direction of travel,
 * and calls back when it reaches the last point. Drive sets the path, and each Tick from the
 * caller moves the car. Place puts the car at a transform and cancels any drive. Arrive clears the
 * path before it runs the callback.
 */
using System;
using UnityEngine;

namespace Zaltanix.IdleMarket.Cars
{
    /// <summary>
    /// Drives a car through a list of points at a constant speed, facing where it goes, and calls back at
    /// the last one. It is ticked by CarSystem, so it stops while the game is paused.
    /// </summary>
    public class CarMovementView : MonoBehaviour
    {
        public enum Phase
        {
            None,
            GoingToParking,
            Parked,
            ParkedUnderground,
            Leaving
        }

        [SerializeField] private float _speed = 10f;

        /// <summary>
        /// _path is null while the car is not driving; _next is the index of the point it is
        /// heading for.
        /// </summary>
        private Vector3[] _path;
        private int _next;
        private Action _onArrived;

        public void Drive(Vector3[] path, Action onArrived)
        {
            _path = path;
            _next = 0;
            _onArrived = onArrived;
            // An empty path arrives at once, within Drive itself.
            if (path.Length == 0)
            {
                Arrive();
            }
        }

        public void Place(Transform point)
        {
            Stop();
            transform.position = point.position;
            transform.rotation = point.rotation;
        }

        public void Stop()
        {
            _path = null;
            _onArrived = null;
        }

        public void Tick(float deltaTime)
        {
            float step = _speed * deltaTime;
            // Distance left over after reaching a point carries on toward the next one. With speed
            // 10 and a 0.1-second tick, the step is 1: a point 0.4 away is reached, and 0.6
            // remains for the next point.
            while (_path != null)
            {
                Vector3 delta = _path[_next] - transform.position;
                float distance = delta.magnitude;
                // Skips turning when the car is already on the point, since LookRotation needs a
                // non-zero direction.
                if (distance > 0.001f)
                {
                    transform.rotation = Quaternion.LookRotation(delta);
                }

                if (distance > step)
                {
                    transform.position += delta * (step / distance);
                    return;
                }

                transform.position = _path[_next];
                step -= distance;
                // Arrive sets _path to null, which ends the loop. If the callback calls Drive
                // again, the new path keeps using the leftover step in the same tick.
                if (++_next == _path.Length)
                {
                    Arrive();
                }
            }
        }

        private void Arrive()
        {
            // The callback is captured before Stop clears it.
            Action onArrived = _onArrived;
            Stop();
            onArrived?.Invoke();
        }
    }
}
