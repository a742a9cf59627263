/*
 * Empty concrete subclass of Vuforia's BGRenderingAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class BGRenderingBehaviour : BGRenderingAbstractBehaviour
{
}
