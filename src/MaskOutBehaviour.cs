using UnityEngine;
using Vuforia;

public class MaskOutBehaviour : MaskOutAbstractBehaviour
{
    void Start()
    {
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            // Sets the mask shader to all the materials on the child mesh
            // Note that we do this from Start() to make sure all the materials will already be initialized
            int material_count = renderer.materials.Length;
            // A single material can be swapped directly for the mask.
            if (material_count == 1)
            {
                renderer.sharedMaterial = maskMaterial;
            }
            else
            {
                // One slot per existing material, each holding the mask, so every submesh draws
                // masked.
                Material[] new_materials = new Material[material_count];
                for (int i = 0; i < material_count; ++i)
                {
                    new_materials[i] = maskMaterial;
                }

                renderer.sharedMaterials = new_materials;
            }
        }
    }
}
