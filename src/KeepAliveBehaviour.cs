/*
 * Empty concrete subclass of Vuforia's KeepAliveAbstractBehaviour; it needs a QCARBehaviour on the
 * same object.
 */
using UnityEngine;

using Vuforia;

[RequireComponent(typeof(QCARBehaviour))]
public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
{
}
