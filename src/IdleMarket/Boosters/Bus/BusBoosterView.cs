/*
 * Moves the bus visual along a path through SplineMovable, calls back on arrival, and exposes the
 * animator's position as the bus's visual point.
 */
using System;
using Zaltanix.IdleMarket.Behaviours;
using UnityEngine;

namespace Zaltanix.IdleMarket.Boosters.Bus
{
	public class BusBoosterView : MonoBehaviour
	{
		[SerializeField] private SplineMovable _movable;

		[SerializeField] private Animator _animator;

		public Vector3 VisualPoint => _animator.transform.position;

		public void MoveThroughPath(Vector3[] path, Action onFinished = null)
		{
			_movable.Move(path, () => onFinished?.Invoke());
		}
	}
}
