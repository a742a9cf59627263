/*
 * Empty concrete subclass of Vuforia's MultiTargetAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class MultiTargetBehaviour : MultiTargetAbstractBehaviour
{
}
