/*
 * Shows or hides everything under a Vuforia image target as tracking changes. On tracking, it also
 * requests pictures if none are loaded; on loss, it clears the fresque.
 */
using UnityEngine;
using Vuforia;

public class TrackerFresque : MonoBehaviour, ITrackableEventHandler
{
    public Fresque fresque;
    protected TrackableBehaviour mTrackableBehaviour;

    protected virtual void Start()
    {
        // Without a `TrackableBehaviour` on this object, no handler is registered and tracking
        // changes never reach this class.
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }
    
    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        // DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status leads to
        // `OnTrackingLost`.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            OnTrackingLost();
        }
        else
        {
            OnTrackingLost();
        }
    }

	protected virtual void OnTrackingFound()
	{
        // Requests pictures only when an `APIManager` exists and the visitor has none yet.
        if (APIManager.GetInstance() != null && VisitorManager.GetInstance().GetPicturesCount() == 0) APIManager.GetInstance().GetPictures();

        // The `true` argument includes inactive children, so their components are enabled too.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
		Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
		Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

		// Enable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = true;
		}

		// Enable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = true;
		}

		// Enable canvas':
		foreach (Canvas component in canvasComponents)
		{
			component.enabled = true;
		}
	}

	protected virtual void OnTrackingLost()
	{
        // Clears the fresque first, then hides the components.
        fresque.OnDestroy();
        fresque.Clear();

        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

		// Disable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = false;
		}

		// Disable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = false;
		}

		// Disable canvas':
		foreach (Canvas component in canvasComponents)
		{
			component.enabled = false;
		}
	}
}
