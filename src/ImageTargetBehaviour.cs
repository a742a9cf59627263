/*
 * Empty concrete subclass of Vuforia's ImageTargetAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
{
}
