/*
 * Empty concrete subclass of Vuforia's VirtualButtonAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour
{
}
