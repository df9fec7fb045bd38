using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show and Hide fire the same toggle tween. IsActive guards them so a repeated call never plays
/// the animation the wrong way.
/// </summary>
public class ScannerMenuUIManager : MonoBehaviour {
    private bool IsActive = false;

    [SerializeField]
    private EasyTween UITweenAnimation;
    [SerializeField]
    private bool AutoDisable = false;

    [SerializeField]
    private bool ReturnButton = true;

    private Canvas canvas;

    IEnumerator Start()
    {
        canvas = GetComponent<Canvas>();

        if (ReturnButton)
        {
            Button buttonReturn = transform.Find("Header/ReturnButton").GetComponent<Button>();

            buttonReturn.onClick.AddListener(delegate {
                Hide();
            });
        }

        // Starts hidden when AutoDisable is set: the canvas is switched off after 0.3 s.
        if (AutoDisable && canvas != null)
        {
            // We wait the animation duration before disabling the canvas
            yield return new WaitForSeconds(0.3f);
            canvas.enabled = false;
        }
    }

    public void Hide() {
        // Disable if already coroutine process pending (e.g clicked and clicked again while the tween animation process)
        StopAllCoroutines();

        if(IsActive)
        {
            UITweenAnimation.OpenCloseObjectAnimation();
            IsActive = false;

            // Only Hide depends on AutoDisable. Show always re-enables the canvas.
            if (canvas != null && AutoDisable)
            {
                StartCoroutine(DisableCanvasDelayed(UITweenAnimation.GetAnimationDuration()));
            }
        }
    }

    public void Show() {
        // Disable if already coroutine process pending (e.g clicked and clicked again while the tween animation process)
        StopAllCoroutines();

        if (!IsActive)
        {
            UITweenAnimation.OpenCloseObjectAnimation();
            IsActive = true;

            if (canvas != null)
            {
                canvas.enabled = true;
            }
        }
    }

    IEnumerator DisableCanvasDelayed(float time)
    {
        // Wait for the animation
        yield return new WaitForSeconds(time);

        // The canvas may have been destroyed during the wait, so it is checked before use.
        if(canvas) canvas.enabled = false;
    }
}
