/*
 * Holds an integer range, picked in the inspector with a 0 to 99 slider, together with a color.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Zaltanix.IdleMarket.UI.Utils
{
	[System.Serializable]
	public struct StatDynamicVisuals
	{
		[SerializeField, MinMaxSlider(0, 99, true)]
		private Vector2 MinMaxValues;

		[HideInInspector]
		public int MinValue
		{
			// Floors the slider's float ends, so an end of 12.7 reads as 12.
			get { return Mathf.FloorToInt(MinMaxValues.x); }
		}

		[HideInInspector]
		public int MaxValue
		{
			get { return Mathf.FloorToInt(MinMaxValues.y); }
		}

		public Color Color;
	}
}
