/*
 * Spawns a money van, snaps it to its parked pose so it is clickable at once, and outputs its
 * visual object.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.IdleMarket.Market
{
	public class SpawnMoneyVanParked : MarketAction
	{
		public FsmGameObject VanReferenceOutput;

		public override void OnEnter()
		{
			var moneyVanView = GameplaySystem.MoneyVanSystem.SpawnVan();
			moneyVanView.FinishTravelToParkingSlotInstantly();

			VanReferenceOutput.Value = moneyVanView.VisualElement;

			Finish();
		}
	}
}
