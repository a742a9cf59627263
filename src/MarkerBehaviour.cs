/*
 * Empty concrete subclass of Vuforia's MarkerAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;

public class MarkerBehaviour : Vuforia.MarkerAbstractBehaviour
{
}
