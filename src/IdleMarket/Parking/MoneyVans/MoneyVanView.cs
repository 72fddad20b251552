/*
 * Plays one pooled van's park-in and park-out through the animator's IsParked flag and turns a
 * valid click on a parked van into OnClicked. The animator binder reports clicks and the ends of
 * animations, and these run the completion callbacks stored by GoToParkingSlot or
 * LeaveParkingSlot.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Zaltanix.IdleMarket.Parking.MoneyVans
{
	public class MoneyVanView : UI.DisplayerBase<MoneyVanModel>
    {
        [SerializeField]
        private Cars.CarAnimatorBinder _animatorBinder;
		[SerializeField]
		private ParticleSystem _clickedFx;
		[SerializeField]
		private Collider _collider;
		
		public Action<MoneyVanView> OnClicked;

		private Action OnParkInFinishedAction;
		private Action OnParkOutFinishedAction;

		[Inject]
		private Core.Game.Audio.AudioSystem _audioSystem;

		[Inject]
		protected zaltanix.input.FilteredInputModule Input { get; private set; }

		public bool IsInteractable { get; private set; }
		
		public Vector3 VisualWorldPoint => _animatorBinder.Animator.transform.position;
		
		public GameObject VisualElement => _animatorBinder.gameObject;
		
		protected override void InitializeInternal()
		{
			_animatorBinder.OnClicked = OnMouseDown;
			
			_animatorBinder.OnParkInFinished = OnParkedInFinished;
			_animatorBinder.OnParkOutFinished = OnParkedOutFinished;
		}

		protected override void ShowInternal(MoneyVanModel element)
		{
			// A reused view starts out not clickable until its park-in has finished.
			IsInteractable = false;
		}

		public void GoToParkingSlot(Action onFinished = null)
		{
			// This turns back on the collider that the previous click disabled.
			_collider.enabled = true;
			IsInteractable = false;
			OnParkInFinishedAction = onFinished;
			_animatorBinder.Animator.SetBool("IsParked", true);
		}

		public void FinishTravelToParkingSlotInstantly()
		{
			_collider.enabled = true;
			// Playing ParkIn on layer 0 at normalized time 1 jumps to the end pose, and
			// interactability is set here without waiting for the binder's park-in callback.
			_animatorBinder.Animator.Play("ParkIn", 0, 1.0f);
			IsInteractable = true;
			
			OnParkInFinishedAction?.Invoke();
		}
		
		public void LeaveParkingSlot(Action onFinished = null)
		{
			IsInteractable = false;
			OnParkOutFinishedAction = onFinished;
			_animatorBinder.Animator.SetBool("IsParked", false);
		}
		
		private void OnParkedInFinished()
		{
			IsInteractable = true;
			
			OnParkInFinishedAction?.Invoke();
		}
		
		private void OnParkedOutFinished()
		{
			OnParkOutFinishedAction?.Invoke();
		}

		/// <summary>
		/// A click counts only when the van is parked, the pointer is not over UI, and any active
		/// input filter names this object.
		/// </summary>
		protected void OnMouseDown()
		{
			if (!IsInteractable)
            {
                return;
            }

            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            
			if (Input.isFilterEnabled && Input.clickableObject != name)
			{
				return;
			}
			
			_clickedFx.Play();

			PlayRandomSound();

            // Disabling the collider stops repeat clicks from paying the same van twice.
            _collider.enabled = false;
			
			OnClicked?.Invoke(this);
		}

		private void PlayRandomSound()
		{
			// The integer Range excludes its upper bound, so one of the sounds 1 to 4 plays.
			int randomIndex = UnityEngine.Random.Range(1, 5);
			_audioSystem.Play($"collect_truck_{randomIndex}");
		}
    }
}
