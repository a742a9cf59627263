// Stand-in for the Vuforia (QCAR) Unity extension: the abstract behaviours src/ derives from, with trackable status set by the host.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        List<ITrackableEventHandler> m_Handlers = new List<ITrackableEventHandler>();
        public string TrackableName { get; set; }
        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { m_Handlers.Add(handler); }

        // The tracker's report of a new status; every registered handler hears the change.
        public void OnTrackerUpdate(Status newStatus)
        {
            Status previous = CurrentStatus;
            CurrentStatus = newStatus;
            foreach (ITrackableEventHandler handler in m_Handlers.ToArray()) handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class MultiTargetAbstractBehaviour : TrackableBehaviour { }
    public abstract class MarkerAbstractBehaviour : TrackableBehaviour { }
    public abstract class WordAbstractBehaviour : TrackableBehaviour { }
    public abstract class PropAbstractBehaviour : TrackableBehaviour { }
    public abstract class SurfaceAbstractBehaviour : TrackableBehaviour { }

    public abstract class BGRenderingAbstractBehaviour : MonoBehaviour { }
    public abstract class KeepAliveAbstractBehaviour : MonoBehaviour { }
    public abstract class SetBGCameraLayerAbstractBehaviour : MonoBehaviour { }
    public abstract class SmartTerrainAbstractBehaviour : MonoBehaviour { }
    public abstract class TextRecoAbstractBehaviour : MonoBehaviour { }
    public abstract class TurnOffAbstractBehaviour : MonoBehaviour { }
    public abstract class UserDefinedTargetBuildingAbstractBehaviour : MonoBehaviour { }
    public abstract class VirtualButtonAbstractBehaviour : MonoBehaviour { }
    public abstract class WebCamAbstractBehaviour : MonoBehaviour { }

    public abstract class MaskOutAbstractBehaviour : MonoBehaviour
    {
        public Material maskMaterial;
    }

    public class AndroidUnityPlayer { }

    public abstract class QCARAbstractBehaviour : MonoBehaviour
    {
        protected AndroidUnityPlayer mAndroidUnityPlayer;
    }

    public class WireframeBehaviour : MonoBehaviour { }

    public static class QCARRuntimeUtilities
    {
        public static bool IsQCAREnabled() { return true; }
    }

    public class CameraDevice
    {
        public static readonly CameraDevice Instance = new CameraDevice();
        public bool TorchMode { get; private set; }
        /// <summary>
        /// Every request succeeds and is recorded here; Vuforia's CameraDevice returns false when
        /// the device camera cannot set the torch mode.
        /// </summary>
        public bool SetFlashTorchMode(bool on) { TorchMode = on; return true; }
    }

    public interface IBehaviourComponentFactory { }
    public class VuforiaBehaviourComponentFactory : IBehaviourComponentFactory { }
    public static class BehaviourComponentFactory
    {
        public static IBehaviourComponentFactory Instance { get; set; }
    }
}
