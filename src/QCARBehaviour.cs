using UnityEngine;
using Vuforia;

/// <summary>
/// This class must be attached to the ARCamera.
/// It configures the Vuforia Engine for use in Unity.
/// </summary>
[RequireComponent(typeof(Camera))]
public class QCARBehaviour : QCARAbstractBehaviour
{
    /// <summary>
    /// Sets the inherited Android player field each time Unity creates this component.
    /// </summary>
    private QCARBehaviour()
    {
        mAndroidUnityPlayer = new AndroidUnityPlayer();
    }
}
