/*
 * Empty concrete subclass of Vuforia's SurfaceAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class SurfaceBehaviour : SurfaceAbstractBehaviour
{
}
