/*
 * Abstract base that places iOS PlayMaker actions under the iOS action category.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Zaltanix.IdleMarket.Utils.iOS
{
	[ActionCategory("iOS")]
	public abstract class iOSAction : FsmStateAction
	{
		protected iOSAction()
		{
			
		}
	}
}
