/*
 * Empty concrete subclass of Vuforia's UserDefinedTargetBuildingAbstractBehaviour, so it can be
 * attached as a component.
 */
using UnityEngine;
using Vuforia;

public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetBuildingAbstractBehaviour
{
}
