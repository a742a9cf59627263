using UnityEngine;
using Vuforia;

/// <summary>
/// A custom behavior that changes the camera layer at runtime.
/// </summary>
[RequireComponent(typeof(Camera))]
public class SetBGCameraLayerBehaviour : SetBGCameraLayerAbstractBehaviour
{
}
