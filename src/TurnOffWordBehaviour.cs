/*
 * When Vuforia is enabled at runtime, removes this object's MeshRenderer at Awake and destroys its
 * child named Text if there is one.
 */
using UnityEngine;
using Vuforia;

public class TurnOffWordBehaviour: MonoBehaviour
{
    void Awake()
    {
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            // Remove the renderer
            var mr = GetComponent<MeshRenderer>();
            Destroy(mr);

            // Also remove the Text sub-object
            Transform textChild = transform.FindChild("Text");
            if (textChild != null)
            {
                Destroy(textChild.gameObject);
            }
        }
    }
}
