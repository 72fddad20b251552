/*
 * Controller for VIP cars. It keeps CarController's behaviour but overrides the going-to-parking
 * state with an empty method. Once parked, the first accepted click opens a popup that offers the
 * car's reward for watching a video. The reward is worked out from the people inside: gems if any
 * of them rewards gems, otherwise a money multiplier summed over the money rewards. Instances are
 * built by the Zenject factory from a CarModel and a CarVIPView.
 */
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.UI;
using Zaltanix.IdleMarket.UI.Popups;
using zaltanix.input;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Zaltanix.IdleMarket.VIP
{
    public class CarVIPController : CarController
    {
        [Inject] protected UISystem UISystem { get; private set; }
        [Inject] protected VIPSystem VIPSystem { get; private set; }
        [Inject] protected FilteredInputModule Input { get; private set; }

        public CarVIPView CarVIPView { get; private set; }
        public bool HasBeenClicked { get; private set; }
        public bool HasWatchedVideo = false;


        /// <summary>
        /// True as soon as one passenger rewards gems, even if the others reward money.
        /// </summary>
        public bool HasGemsAsReward
        {
            get
            {
                foreach (PeopleController peopleController in Model.peopleInside)
                {
                    if (peopleController.GetModel().reward == PeopleModel.RewardType.Gems) return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sums rewardVIPGems over gem-reward passengers only. For example, passengers with 5 and 3
        /// gems plus one money passenger give 8.
        /// </summary>
        public int GemsRewardAmount
        {
            get
            {
                int count = 0;
                foreach (PeopleController peopleController in Model.peopleInside)
                {
                    PeopleModel model = peopleController.GetModel();
                    if (model.reward == PeopleModel.RewardType.Gems) count += model.rewardVIPGems;
                }

                return count;
            }
        }

        /// <summary>
        /// Starts at 0, so a car with no money passengers gives 0. MoneyFromMissingGems passengers
        /// also count. For example, multipliers 1.5 and 2 give 3.5.
        /// </summary>
        public float MoneyRewardMultiplier
        {
            get
            {
                float multiplier = 0f;
                foreach (PeopleController peopleController in Model.peopleInside)
                {
                    PeopleModel model = peopleController.GetModel();
                    if (model.reward == PeopleModel.RewardType.Money || model.reward == PeopleModel.RewardType.MoneyFromMissingGems)
                        multiplier += model.rewardVIPMoneyMultiplier;
                }

                return multiplier;
            }
        }

        public class Factory : Factory<CarModel, CarVIPView, CarVIPController>
        {
        }

        public CarVIPController(CarModel model, CarVIPView view) : base(model, view)
        {
            CarVIPView = view;

            // A non-VIP model is logged and then forced to VIP, so the model matches this
            // controller.
            if (!model.isVIP)
            {
                Debug.LogWarning($"Associating car model {model.id} to VIP controller, but model is not VIP. Forcing VIP in model.");
                model.isVIP = true;
            }
        }

        /// <summary>
        /// The empty override replaces the base class's going-to-parking state behaviour for VIP
        /// cars.
        /// </summary>
        protected override void StateGoingToParking()
        {
        }

        [System.Obsolete("VIP car no longer spawns a VIP client. Stability is not assured.")]
        public void SpawnVIPClients()
        {
            foreach (PeopleController peopleController in Model.peopleInside)
            {
                if (peopleController is PeopleVIPController peopleVIP)
                {
                    peopleVIP.EnablePerson(-2, this);
                    peopleVIP.SpawnClient();
                }
            }
        }

        /// <summary>
        /// Removes each non-null passenger from the VIP system by model id. The peopleInside list
        /// itself is left as it is.
        /// </summary>
        public void RemovePeopleInside()
        {
            foreach (PeopleController peopleController in Model.peopleInside)
            {
                if (peopleController != null)
                {
                    VIPSystem.RemovePerson(peopleController.GetModel().id);
                }
            }
        }

        void EnterWaitPersonState()
        {
            Status = eStatus.WAITING_TO_RETURN_PEOPLE;
        }

        protected override void OnClickedEvent(CarView clickedCarView)
        {
            // Checks run in this order: parking finished, not clicked before, pointer not over UI,
            // and, when the input filter is on, the clicked car's name matches the allowed object.
            // Only a click that passes all of them sets HasBeenClicked, so every later click is
            // ignored.
            if (!View.IsParkingFinished())
                return;

            if (HasBeenClicked)
            {
                return;
            }

            if (EventSystem.current.IsPointerOverGameObject())
                return;
            
            if (Input.isFilterEnabled && Input.clickableObject != clickedCarView.name)
            {
                return;
            }
            
            HasBeenClicked = true;

            CarVIPView.HideGlow();

            WatchVIPVideoPopup popup = UISystem.Popups.ShowWatchVIPVideoPopup();
            // Gems take priority. The money multiplier is offered only when no passenger rewards
            // gems.
            if (HasGemsAsReward)
            {
                popup.RewardGems(GemsRewardAmount);
            }
            else
            {
                popup.RewardMoney(MoneyRewardMultiplier);
            }
        }
    }
}
