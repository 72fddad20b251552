// Stands in for PlayMaker's FSM variable types that the actions in src/ declare and read through .Value
// (FsmInt, FsmFloat, FsmBool, FsmString, FsmGameObject, FsmVector2, FsmVector3). Each holds one value.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }
    }

    public class FsmString : NamedVariable
    {
        public string Value { get; set; } = "";
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
    }

    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value { get; set; }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }
    }
}
