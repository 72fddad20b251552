/*
 * Moves an object along a Catmull-Rom curve that starts at its current position and passes through
 * each given point, calling back once at the end. Move stores the points and resets the progress;
 * Update then advances the curve parameter of one segment at a time each frame, scaled by that
 * segment's straight length, so the speed is roughly constant. At the end the object snaps to the
 * last point, the state is cleared, and then the callback runs.
 */
using System;
using UnityEngine;

namespace Zaltanix.IdleMarket.Behaviours
{
    /// <summary>
    /// Moves its object from where it stands through the given points on a smooth (Catmull-Rom) curve at
    /// about a constant speed, facing where it goes, then calls back.
    /// </summary>
    public class SplineMovable : MonoBehaviour
    {
        [SerializeField] private float _speed = 8f;

        /// <summary>
        /// The first entry is the start position; the array is null while the object is idle.
        /// </summary>
        private Vector3[] _points;
        private int _segment;
        private float _t;
        private Action _onFinished;

        public void Move(Vector3[] path, Action onFinished)
        {
            _points = new Vector3[path.Length + 1];
            _points[0] = transform.position;
            path.CopyTo(_points, 1);
            _segment = 0;
            _t = 0f;
            _onFinished = onFinished;
        }

        private void Update()
        {
            if (_points == null)
            {
                return;
            }

            int last = _points.Length - 1;
            float length = _segment < last ? Vector3.Distance(_points[_segment], _points[_segment + 1]) : 0f;
            // With speed 8, a 0.1-second frame and a segment 4 units long, t grows by 0.2. A
            // zero-length segment, or an empty path with no segment, adds 1 and is finished at
            // once.
            _t += length > 0f ? _speed * Time.deltaTime / length : 1f;
            // Overshoot carries into the next segment, so one long frame can pass several
            // segments.
            while (_t >= 1f && _segment < last)
            {
                _t -= 1f;
                _segment++;
            }

            if (_segment >= last)
            {
                transform.position = _points[last];
                // State is cleared before the callback runs, so the callback can call Move again
                // without its new path being wiped.
                Action onFinished = _onFinished;
                _points = null;
                _onFinished = null;
                onFinished?.Invoke();
                return;
            }

            // The outer control points are clamped to the first and last points at the ends of the
            // path.
            Vector3 position = CatmullRom(_points[Mathf.Max(_segment - 1, 0)], _points[_segment], _points[_segment + 1],
                _points[Mathf.Min(_segment + 2, last)], _t);
            // Skips turning when the object did not move, since LookRotation needs a non-zero
            // direction.
            if (position != transform.position)
            {
                transform.rotation = Quaternion.LookRotation(position - transform.position);
            }
            transform.position = position;
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
                + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }
    }
}
