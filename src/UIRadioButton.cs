using UnityEngine;
using System;

// Base class for managing radio button like behaviour
public class UIRadioButton<T> : UIComponent
where T : UIRadioButton<T>
{
    public UISprite m_SelectedIcon;

    /// <summary>
    /// Static fields are separate for each closed generic type, so each T forms its own radio
    /// group.
    /// </summary>
    private static T s_LastSelected = null;

    private Color m_EnabledColor = Color.white;
    private Color m_DisabledColor = Color.grey;

    // Could be a "multi-cast" delegate for more than one subscriber
    protected static Action<T> onClickInvoker = (T a) => { return; };
    /// <summary>
    /// Starts as a no-op lambda so it can be invoked with no subscribers.
    /// </summary>
    protected static Action onDeselectInvoker = () => { return; };

    // Called whenever any radio box is clicked
    // argument is the radio box which was (last) clicked
    public static event Action<T> onClick
    {
        // Subscribers are static and stay registered until removed, so every instance must
        // unsubscribe in OnDestroy.
        add { onClickInvoker += value; }
        remove { onClickInvoker -= value; }
    }

    // Called when items are deselcted as opposed to selected by the user.
    // Any parms passed in are deselected
    public static event Action onDeselect
    {
        add { onDeselectInvoker += value; }
        remove { onDeselectInvoker -= value; }
    }

    public static T currentSelection
    {
        get { return s_LastSelected; }
    }

    // For starting with some subscription action
    protected virtual bool deselectOnSecondClick
    {
        // When true, clicking the selected item again clears the selection.
        get { return true; }
    }

    protected virtual void Start()
    {
        // Register for Selection Changes
        onClickInvoker += OnSelectionChange;

        // Hide checkmarks
        ShowSelected(false);
    }

    protected virtual void OnClick()
    {
        // Override to handle what happens on item selected
        // Maybe actions should be registered to this too...
        SelectItem();
    }

    // Call this to select this radio box
    public void SelectItem()
    {
        T last = s_LastSelected;
        // this as T is null if the runtime type is not T, which would break the comparisons below.
        T currentT = this as T; // As generic requires a cast for comparison

        // If this is already selected, unselected it
        s_LastSelected = deselectOnSecondClick ? currentT == s_LastSelected ? null : currentT : currentT;

        // Invoke Deselected
        if (s_LastSelected == null)
        {
            // Runs before onClickInvoker, so deselect listeners see the cleared selection first.
            onDeselectInvoker();
        }
        // If this item's selection changed, invoke it
        if (last != s_LastSelected)
        {
            // Also fires with null when the selection is cleared; clicking the same item again
            // without deselecting fires nothing.
            onClickInvoker(s_LastSelected);
        }
    }

    protected virtual void OnDestroy()
    {
        // Without this, the static delegate would keep calling a destroyed button.
        onClickInvoker -= OnSelectionChange;
    }

    public override void SetUIRender(bool active, UIWidgetCollection collection)
    {
        if (active)
        {
            // Clears Checkmarks
            s_LastSelected = null;
            ShowSelected(false);
        }
    }

    // Sent by the collection once it has shown this button and its checkmark
    protected virtual void RefreshUI()
    {
        ShowSelected(this == s_LastSelected);
    }

    // Disable the (full screen?) button (can mean a lot)
    public void SetClickable(bool clickable)
    {
        // Set Color
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
        {
            widget.color = clickable ? m_EnabledColor : m_DisabledColor;
        }
        
        // Enabled Button (Disabled it if there's no origin, this is the button)
        this.collider.enabled = clickable;
    }

    // Can be overridden to show different visual changes when an item is clicked
    protected virtual void ShowSelected(bool selected)
    {
        if (m_SelectedIcon)
        {
            m_SelectedIcon.enabled = selected;
        }
    }

    protected virtual void OnSelectionChange(T selected)
    {
        // Reference comparison: only the selected button shows its checkmark, and a null selection
        // hides them all.
        ShowSelected(this == selected);
    }

    // If you click on a target a second time, the selection will be removed .. this removes that selection
    protected static void Unselect()
    {
        // Listeners run while s_LastSelected still holds the old value.
        onClickInvoker(null);
        s_LastSelected = null;
    }

    // Unselect and notify
    public static void Deselect()
    {
        // Deselect listeners run first, then click listeners receive null.
        onDeselectInvoker();
        UIRadioButton<T>.Unselect();
        s_LastSelected = null;
    }
}
