/*
 * FAQ popup whose support button opens a prefilled mail draft through a mailto link. The draft
 * appends the user id, nick, platform, device model and app version, so support messages carry
 * account and device details.
 */
using Zaltanix.IdleMarket.UI.Buttons;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Popups
{
    public class FAQPopup : MarketPopup
    {
        [SerializeField] private MarketButton _supportButton;

        [Inject(Id = "localplayer")] private  zaltanix.corebase.user.UserModel _userModel = default;
        [Inject] private zaltanix.corebase.GameSettings _gameSettings = default;

        protected override void SubscribeToEventsInternal()
        {
            _supportButton.onClick.AddListener(OnSupportButtonClicked);
        }

        protected override void UnSubscribeToEventsInternal()
        {
            _supportButton.onClick.RemoveListener(OnSupportButtonClicked);
        }

        private void OnSupportButtonClicked()
        {
            string recipent = "support@gamestudio.example";
            string subject = EscapeURL("Idle Restaurant Tycoon, support");
            // The leading blank lines leave room for the player's own text above the separator and
            // the details block.
            string body =
                EscapeURL(
                    $"\n \n \n \n\n-----------------------------------------------------\nUser id: {_userModel.Id}\n" +
                    $" Nick: { _userModel.nick}\n" +
                    $" Platform: { Application.platform}\n" +
                    $" Device: { SystemInfo.deviceModel}\n" +
                    $" Version: { _gameSettings.APP_VERSION}");
            Application.OpenURL($"mailto:{recipent}?subject={subject}&body={body}");
        }

        string EscapeURL(string url)
        {
            // UnityWebRequest.EscapeURL encodes spaces as '+', which mailto does not read as a
            // space. Turning them into %20 affects spaces only, because literal plus signs are
            // already escaped as %2B.
            return UnityEngine.Networking.UnityWebRequest.EscapeURL(url).Replace("+", "%20");
        }
    }
}
