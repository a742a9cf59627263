/*
 * Empty concrete subclass of Vuforia's WordAbstractBehaviour, so it can be attached as a
 * component.
 */
using UnityEngine;
using Vuforia;

public class WordBehaviour : WordAbstractBehaviour
{
}
