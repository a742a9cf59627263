/*
 * A StateMachine whose states may show or hide themselves; when ShowUI or HideUI returns true, the
 * base object or component toggling is skipped.
 */
using UnityEngine;

public class UIStateMachine : StateMachine
{
    protected override void SetStateEnabled(State state, bool enable)
    {
        bool hidden = false;
        if (enable)
        {
            hidden = state.ShowUI();
        }
        else
        {
            hidden = state.HideUI();
        }
        if (!hidden)
        {
            base.SetStateEnabled(state, enable);
        }
    }
}
