// Stands in for PlayMaker's HutongGames.PlayMaker.FsmStateAction, written from the actions in src/
// (MarketAction, CarAction, TutorialAction, AndroidActions, iOSAction and their subclasses): OnEnter runs
// when the FSM reaches the action, and Finish() (a plain method, also passed as an Action) tells the FSM
// to go on to the next action.
using System;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        internal PlayMakerFSM Owner;

        public bool Finished { get; private set; }

        public virtual void OnEnter()
        {
        }

        public void Finish()
        {
            Finished = true;
            Owner?.ActionFinished(this);
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public readonly string Category;

        public ActionCategoryAttribute(string category) { Category = category; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string Text;

        public TooltipAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TitleAttribute : Attribute
    {
        public readonly string Text;

        public TitleAttribute(string text) { Text = text; }
    }
}
