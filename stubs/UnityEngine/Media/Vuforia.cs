// Stands in for Vuforia's API (TrackableBehaviour, ITrackableEventHandler, DefaultTrackableEventHandler,
// TrackerManager, StateManager, CameraDevice). There is no camera: the host says what the camera sees with
// TrackableBehaviour.SetStatus, and CameraDevice only remembers what it was told.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

        internal static readonly List<TrackableBehaviour> all = new List<TrackableBehaviour>();
        // Handlers are registered at run time, so they live outside the fields Instantiate copies.
        static readonly ConditionalWeakTable<TrackableBehaviour, List<ITrackableEventHandler>> handlers = new ConditionalWeakTable<TrackableBehaviour, List<ITrackableEventHandler>>();

        static TrackableBehaviour() { StandIn.ResetPhase += all.Clear; }
        public TrackableBehaviour() { all.Add(this); }

        public string mTrackableName = "";
        public string TrackableName { get { return mTrackableName; } set { mTrackableName = value; } }
        public Status CurrentStatus { get; private set; }

        List<ITrackableEventHandler> Handlers => handlers.GetOrCreateValue(this);

        // As Vuforia, a new handler is told the current status at once (so content starts hidden).
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            Handlers.Add(handler);
            handler.OnTrackableStateChanged(Status.NO_POSE, CurrentStatus);
        }

        // Host only: the camera starts or stops seeing this target.
        public void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            foreach (ITrackableEventHandler h in Handlers.ToList()) h.OnTrackableStateChanged(previous, status);
        }
    }

    // Vuforia's default handler of an image target: the renderers, colliders and canvases under the
    // target are on while the camera sees it, off otherwise.
    public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        void Start()
        {
            TrackableBehaviour target = GetComponent<TrackableBehaviour>();
            if (target) target.RegisterTrackableEventHandler(this);
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            bool seen = newStatus >= TrackableBehaviour.Status.DETECTED;
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = seen;
            foreach (Collider c in GetComponentsInChildren<Collider>(true)) c.enabled = seen;
            foreach (Canvas c in GetComponentsInChildren<Canvas>(true)) c.enabled = seen;
        }
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; } = new TrackerManager();
        readonly StateManager state = new StateManager();
        public StateManager GetStateManager() => state;
    }

    public class StateManager
    {
        // The live, active targets the camera currently sees, oldest first.
        public IEnumerable<TrackableBehaviour> GetActiveTrackableBehaviours()
        {
            TrackableBehaviour.all.RemoveAll(t => t == null);
            return TrackableBehaviour.all.Where(t => t.enabled && t.gameObject.activeInHierarchy && t.CurrentStatus >= TrackableBehaviour.Status.DETECTED).ToList();
        }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }

        public static CameraDevice Instance { get; private set; } = new CameraDevice();
        static CameraDevice() { StandIn.ResetPhase += () => Instance = new CameraDevice(); }
        CameraDirection direction = CameraDirection.CAMERA_BACK;

        // Host-visible device state.
        public bool FlashTorchMode { get; private set; }

        public bool SetFlashTorchMode(bool on) { FlashTorchMode = on; return true; }
        public CameraDirection GetCameraDirection() => direction;
        public bool Init(CameraDirection cameraDirection) { direction = cameraDirection == CameraDirection.CAMERA_DEFAULT ? CameraDirection.CAMERA_BACK : cameraDirection; return true; }
        public bool Deinit() => true;
        public bool Start() { return true; }
        public bool Stop() { FlashTorchMode = false; return true; }
    }
}
