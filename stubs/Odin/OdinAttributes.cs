// Stands in for the Sirenix.OdinInspector editor attributes that src/ names. They only mark fields and
// properties for the inspector, so here they keep their arguments and do nothing else.
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public string TabName;

        public TabGroupAttribute(string tab) { TabName = tab; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class RequiredAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ValidateInputAttribute : Attribute
    {
        public string Condition;
        public string DefaultMessage;
        public InfoMessageType MessageType;

        public ValidateInputAttribute(string condition, string defaultMessage = null, InfoMessageType messageType = InfoMessageType.Error)
        {
            Condition = condition;
            DefaultMessage = defaultMessage;
            MessageType = messageType;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public string MethodName;

        public OnValueChangedAttribute(string methodName) { MethodName = methodName; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class MinMaxSliderAttribute : Attribute
    {
        public float MinValue;
        public float MaxValue;
        public bool ShowFields;

        public MinMaxSliderAttribute(float minValue, float maxValue, bool showFields = false)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            ShowFields = showFields;
        }
    }

    /// <summary>
    /// Odin's AssetList attribute has further filters (tags, layers, a name prefix, a custom filter
    /// method); this stub keeps only Path and AutoPopulate.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class AssetListAttribute : Attribute
    {
        public string Path;
        public bool AutoPopulate;
    }
}
