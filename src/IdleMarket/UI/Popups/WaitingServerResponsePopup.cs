/*
 * A popup type that adds nothing to MarketPopup's behaviour.
 */
namespace Zaltanix.IdleMarket.UI.Popups
{
    public class WaitingServerResponsePopup : MarketPopup
    {
    }
}
