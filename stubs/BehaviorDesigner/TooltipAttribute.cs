// Stands in for Behavior Designer's BehaviorDesigner.Runtime.Tasks.Tooltip attribute, which src/ puts on a
// field (TutorialActions.cs, SpawnCar.SpawnedCar). It only keeps its text.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public class TooltipAttribute : Attribute
    {
        public readonly string Tooltip;

        public TooltipAttribute(string tooltip) { Tooltip = tooltip; }
    }
}
