// Stands in for PlayMaker's PlayMakerFSM component, written for this project from its callers (TutorialSystem
// activates an FSM's GameObject; the actions in src/ rely on being injected before OnEnter).
// Stand-in only: the host fills Actions (one state graph flattened into the order its states run). On Start
// the FSM injects every action through the scene's Zenject container, fills the Fsm variables left empty
// (as the inspector would) and enters the first action; each next action is entered once the previous one
// calls Finish().
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Zenject;

public class PlayMakerFSM : MonoBehaviour
{
    public List<HutongGames.PlayMaker.FsmStateAction> Actions = new List<HutongGames.PlayMaker.FsmStateAction>();

    private int _index = -1;
    private bool _entering;

    public bool IsFinished => _index >= Actions.Count;

    private void Start()
    {
        var container = FindObjectOfType<SceneContext>().Container;
        foreach (var action in Actions)
        {
            FillVariables(action);
            container.Inject(action);
            action.Owner = this;
        }
        _index = 0;
        EnterActions();
    }

    internal void ActionFinished(HutongGames.PlayMaker.FsmStateAction action)
    {
        if (_entering || _index < 0 || _index >= Actions.Count || Actions[_index] != action)
        {
            return;
        }
        _index++;
        EnterActions();
    }

    private void EnterActions()
    {
        while (_index < Actions.Count)
        {
            var action = Actions[_index];
            _entering = true;
            action.OnEnter();
            _entering = false;
            if (!action.Finished)
            {
                return;
            }
            _index++;
        }
    }

    private static void FillVariables(HutongGames.PlayMaker.FsmStateAction action)
    {
        foreach (var field in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (typeof(HutongGames.PlayMaker.NamedVariable).IsAssignableFrom(field.FieldType) && field.GetValue(action) == null)
            {
                field.SetValue(action, System.Activator.CreateInstance(field.FieldType));
            }
        }
    }
}
