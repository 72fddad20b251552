/*
 * Shows a two-choice review popup. Accepting hides the popup, opens the store page and ends the
 * state. Declining only ends the state, so the FSM waits here until one of the two choices is
 * made.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.IdleMarket.Utils.Android
{
	public class AskForGooglePlayReview : AndroidActions
	{
		public FsmString TitleKey;
		public FsmString MessageKey;

		public override void OnEnter()
		{
			AskForReview();
		}

		private void AskForReview()
		{
			UISystem.Popups.ShowBinaryChoicePopup(
				TitleKey.Value,
				MessageKey.Value,
				OnReviewAccepted,
				OnReviewRemindMeLater
			);
		}
		
		private void OnReviewAccepted()
		{
			UISystem.Popups.HideCurrentPopup();
			Application.OpenURL("market://details?id=APP_PACKAGE_ID");
			Finish();
		}

		private void OnReviewRemindMeLater()
		{
			Finish();
		}
	}
}
