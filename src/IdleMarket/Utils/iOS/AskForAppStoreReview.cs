using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.IdleMarket.Utils.iOS
{
	public class AskForAppStoreReview : iOSAction
	{
		public FsmString TitleKey;
		public FsmString MessageKey;
		public FsmString AppId;

		public override void OnEnter()
		{
			string title = Language.Get(TitleKey.Value, "UI");
			string message = Language.Get(MessageKey.Value, "UI");
			RequestReview(title, message, AppId.Value);
			Finish();
		}
		
        public void RequestReview(string title, string message, string iTunesAppId)
        {
	        #if UNITY_IOS
            if (UnityEngine.iOS.Device.RequestStoreReview()) return;
            Application.OpenURL($"itms-apps://itunes.apple.com/app/id{iTunesAppId}?action=write-review");
	        #endif
        }
	}
}
