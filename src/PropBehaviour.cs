/*
 * Empty concrete subclass of Vuforia's PropAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class PropBehaviour : PropAbstractBehaviour
{
}
