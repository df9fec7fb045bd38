using System.Collections;
using UnityEngine;

/// <summary>
/// Main UI container ("CanvasMain/Container"): Hide switches its Canvas off once the given
/// delay (the other panels' animation) has passed, Show switches it back on at once.
/// </summary>
public class CanvasAnimationBehaviour : MonoBehaviour
{
    private Canvas canvas;

    void Awake()
    {
        canvas = GetComponentInParent<Canvas>();
    }

    public void Hide(float seconds)
    {
        // A pending hide or show is replaced by the latest call.
        StopAllCoroutines();
        StartCoroutine(DisableCanvasDelayed(seconds));
    }

    public void Show()
    {
        StopAllCoroutines();
        canvas.enabled = true;
    }

    IEnumerator DisableCanvasDelayed(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        canvas.enabled = false;
    }
}
