/*
 * Forwards animation events and mouse clicks on a car object to whatever callbacks are assigned,
 * and does nothing for any callback left unset.
 */
using UnityEngine;
using System;

namespace Zaltanix.IdleMarket.Cars
{
    public class CarAnimatorBinder : MonoBehaviour
    {
        public Animator Animator;
        public Action   OnParkInFinished;
        public Action   OnParkOutFinished;
        public Action   OnClicked;

        /// <summary>
        /// Meant to be called from the park-in animation at its end, so listeners learn when the
        /// car has settled.
        /// </summary>
        public void FinishParkIn()
        {
            if (OnParkInFinished != null)
                OnParkInFinished();
        }

        public void FinishParkOut()
        {
            if (OnParkOutFinished != null)
                OnParkOutFinished();
        }

        /// <summary>
        /// Unity calls this when the mouse is pressed over this object's collider.
        /// </summary>
        private void OnMouseDown()
        {
            if (OnClicked != null)
                OnClicked();
        }
    }
}
