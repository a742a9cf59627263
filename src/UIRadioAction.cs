using UnityEngine;

// Helps to make an action for a group of radio buttons
public class UIRadioAction<T> : UIButtonClickable where T : UIRadioButton<T>
{
    protected T m_Selected = null;

    // Is this UI Object displayed?
    // It must be tied to a widget to know how to retrieve this value
    protected bool m_IsDisplayed
    {
        // Uses the first UIWidget in this object or its children; throws if there is none.
        get { return GetComponentInChildren<UIWidget>().enabled; }
    }

    // The selected UIRadioButton
    public T selected
    {
        get { return m_Selected; }
    }

    protected virtual void Start()
    { 
        UIRadioButton<T>.onClick += OnItemSelect;
        RefreshUI();
    }

    protected virtual void OnDestroy()
    {
        UIRadioButton<T>.onClick -= OnItemSelect;
    }

    protected virtual void RefreshUI()
    {
        // Disable
        SetClickable(false);
        // Clears the selection and shows the action as unavailable until a new item is picked.
        m_Selected = null;
    }

    // Called whenever an item is selected
    protected virtual void OnItemSelect(T newSelection)
    {
        // Note the change
        m_Selected = newSelection;
        // Stays disabled when the selection is cleared (null) or this object is not visible.
        SetClickable(newSelection != null && this.IsVisible());
    }
}
