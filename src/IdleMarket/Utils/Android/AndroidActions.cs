/*
 * Base class for Android PlayMaker actions, giving them a UISystem that is filled in by property
 * injection.
 */
using Zaltanix.IdleMarket.UI;
using HutongGames.PlayMaker;
using Zenject;

namespace Zaltanix.IdleMarket.Utils.Android
{
	[ActionCategory("Android")]
	public abstract class AndroidActions : FsmStateAction
	{
		[Inject]
		protected UISystem UISystem { get; private set; }
	}
}
