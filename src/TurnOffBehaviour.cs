using UnityEngine;
using Vuforia;

/// <summary>
/// This component removes Mesh related components from the GameObject when the app is running
/// on Vuforia-enabled device as we don't need those meshes for actual game. 
/// It is useful for automatically getting rid of any place holder mesh renderers and mesh filters.
/// </summary>
public class TurnOffBehaviour : Vuforia.TurnOffAbstractBehaviour
{
    /// <summary>
    /// Done in Awake, so the placeholder mesh is removed before the first frame renders.
    /// </summary>
    void Awake()
    {
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            // Remove the renderer
            var mr = GetComponent<MeshRenderer>();
            Destroy(mr);

            // remove the filter
            var mf = GetComponent<MeshFilter>();
            Destroy(mf);
        }
    }
}
