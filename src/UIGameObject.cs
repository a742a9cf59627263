using UnityEngine;

public class UIGameObject : UIComponent {
    public override void SetUIRender(bool active, UIWidgetCollection collection)
    {
        // Disables All widgets. It makes the parent component disabled too
        gameObject.SetActiveRecursively(active);

        // Enables just the parent
        gameObject.active = true;
    }
}
