/*
 * Empty concrete subclass of Vuforia's SmartTerrainAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class SmartTerrainBehaviour : SmartTerrainAbstractBehaviour
{
}
