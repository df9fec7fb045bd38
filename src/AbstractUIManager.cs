/*
 * Base class for chained UI panels. GoNext or GoBack plays the tweens for the current panel and
 * its neighbour, then a coroutine waits until the end of the frame and hands the IsActive flag to
 * that neighbour. Update turns a Cancel press into GoBack when a previous panel is set and
 * CanGoBack is on.
 */
using UnityEngine;
using System.Collections;

public class AbstractUIManager : MonoBehaviour
{
    public bool IsActive;

    [SerializeField] protected AbstractUIManager PreviousPanel;
    [SerializeField] protected AbstractUIManager NextPanel;
    [SerializeField] protected EasyTween PreviousPanelLeft;
    [SerializeField] protected EasyTween CurrentPanelLeft;
    [SerializeField] protected EasyTween CurrentPanelRight;
    [SerializeField] protected EasyTween NextPanelRight;
    [SerializeField] protected bool CanGoBack;

    protected IEnumerator GoBackRoutine() 
    {
        // Waiting until the frame ends keeps a previous panel whose Update runs later this frame
        // from seeing itself active while the same Cancel press is still down.
        yield return new WaitForEndOfFrame();
        IsActive = false;
        // GoBack does not check PreviousPanel itself, so direct callers need it assigned.
        PreviousPanel.IsActive = true;
    }

    private void Update()
    {
        if(Input.GetButtonDown("Cancel") && PreviousPanel != null && CanGoBack)
        {
            GoBack();
        }
    }

    protected IEnumerator GoNextRoutine() 
    {
        yield return new WaitForEndOfFrame();
        IsActive = false;
        // Like GoBackRoutine, this needs NextPanel to be assigned.
        NextPanel.IsActive = true;
    }

    protected void GoNext()
    {
        // Only the active panel starts a transition, and the flag stays set until the coroutine
        // ends the frame.
        if(!IsActive)
        {
            return;
        }

        if (CurrentPanelLeft)
        {
            CurrentPanelLeft.OpenCloseObjectAnimation();
        }

        if (NextPanelRight)
        {
            NextPanelRight.OpenCloseObjectAnimation();
        }

        StartCoroutine(GoNextRoutine());
    }

    protected void GoBack()
    {
        if(!IsActive)
        {
            return;
        }

        if (CurrentPanelRight)
        {
            CurrentPanelRight.OpenCloseObjectAnimation();
        }

        if (PreviousPanelLeft)
        {
            PreviousPanelLeft.OpenCloseObjectAnimation();
        }

        StartCoroutine(GoBackRoutine());
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
