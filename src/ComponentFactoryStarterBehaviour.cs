using UnityEngine;
using Vuforia;

public class ComponentFactoryStarterBehaviour : MonoBehaviour
{
    /// <summary>
    /// Awake runs before any Start, so the factory is set first.
    /// </summary>
    void Awake()
    {
        // We register the Vuforia Component Creator to the ComponenFactory
        // That way the system is able to take care of creating the correct components

        BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
    }
}
