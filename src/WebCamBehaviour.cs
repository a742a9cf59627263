/*
 * Empty concrete subclass of Vuforia's WebCamAbstractBehaviour; it needs a Camera on the same
 * object.
 */
using UnityEngine;
using Vuforia;

[RequireComponent(typeof(Camera))]
public class WebCamBehaviour : WebCamAbstractBehaviour
{
}
