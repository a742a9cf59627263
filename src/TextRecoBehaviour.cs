/*
 * Empty concrete subclass of Vuforia's TextRecoAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class TextRecoBehaviour : TextRecoAbstractBehaviour
{
}
