// Stands in for the asset-store "EasyTween" UI tween script. Nothing moves: opening shows the
// tween's object (rectTransform's, else this one's) at once, closing hides it when the closing
// animation's duration has passed. A tween starts open when its object is active, unless
// startClosed: then it starts closed, and hides its object at the end of its first frame, after the
// scene's other Starts have found it.
using System.Collections;
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    public RectTransform rectTransform;
    public float animationDuration = 0.3f;
    public bool startClosed;

    private bool? opened;

    private GameObject Target { get { return rectTransform != null ? rectTransform.gameObject : gameObject; } }

    IEnumerator Start()
    {
        if (!startClosed)
            yield break;
        yield return new WaitForEndOfFrame();
        if (!IsObjectOpened())
            Target.SetActive(false);
    }

    public void OpenCloseObjectAnimation() { ChangeSetState(!IsObjectOpened()); }

    public void ChangeSetState(bool open)
    {
        opened = open;
        if (open)
            Target.SetActive(true);
        else
            Invoke("HideClosed", animationDuration);
    }

    void HideClosed()
    {
        if (!IsObjectOpened())
            Target.SetActive(false);
    }

    public bool IsObjectOpened() { return opened ?? (Target.activeSelf && !startClosed); }

    public float GetAnimationDuration() { return animationDuration; }
}
