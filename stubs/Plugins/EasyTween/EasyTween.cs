// Stands in for the asset-store "EasyTween" UI tween script. Nothing moves: the tween's state is
// whether its object (rectTransform's, else this one's) is active. Opening shows it and closing
// hides it, both at once; the duration is only reported to callers that wait for it.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    public RectTransform rectTransform;
    public float animationDuration = 0.3f;

    private GameObject Target { get { return rectTransform != null ? rectTransform.gameObject : gameObject; } }

    public void OpenCloseObjectAnimation() { Target.SetActive(!Target.activeSelf); }

    public void ChangeSetState(bool opened) { Target.SetActive(opened); }

    public bool IsObjectOpened() { return Target.activeSelf; }

    public float GetAnimationDuration() { return animationDuration; }
}
