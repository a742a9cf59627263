/*
 * A clickable button that, after the base click handling, hides the current widget collection and
 * shows the next one.
 */
using UnityEngine;

public class UIButtonActivateMenu : UIButtonClickable
{
    public UIWidgetCollection m_CurrentMenu;
    public UIWidgetCollection m_NextMenu;

    protected override void OnClick()
    {
        base.OnClick();
        
        // A disabled component still runs the base click work but switches no menus.
        if (this.enabled)
        {
            Activate(m_CurrentMenu, m_NextMenu);
        }
    }

    protected virtual void Activate(UIWidgetCollection current, UIWidgetCollection next)
    {
        if (current)
        {
            current.HideUI();
        }
        if (next)
        {
            next.ShowUI();
        }
    }
}
