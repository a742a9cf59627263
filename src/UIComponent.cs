using UnityEngine;


// Experimental UIComponent
public abstract class UIComponent : MonoBehaviour
{
    // Show or hide this UI Object
    public abstract void SetUIRender(bool active, UIWidgetCollection collection);
}
