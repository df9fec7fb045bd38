/*
 * Panel that shows a title and a paragraph and can switch to the Scanner scene. GoScanner shows a
 * transition overlay and plays its tween. A coroutine then waits for waypoint contents, commits
 * pending waypoint and event changes, collects garbage and loads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class InformationUIManager : AbstractUIManager 
{
    [SerializeField] private EasyTween TransitionAnimation;
    [SerializeField] private GameObject TransitionObject;
    
    private bool ScannerRequested;
    private Text Title;
    private Text Paragraph;

    private void Start()
    {
        // Child objects are found by name; SetInformations relies on Start having run first.
        Title = transform.Find("Title").GetComponent<Text>();
        Paragraph = transform.Find("Paragraph").transform.GetComponent<Text>();
        
        // If any reference is missing, the overlay is neither recoloured nor hidden.
        if(TransitionObject == null || TransitionAnimation == null || Title == null || Paragraph == null)
        {
            return;
        }
        
        ColoredUI.GetInstance().UpdateExternalElement(TransitionObject);
        TransitionObject.SetActive(false);
    }

    public void SetInformations(string title, string paragraph)
    {
        Title.text = title;
        Paragraph.text = paragraph;
    }

    public void GoScanner() 
    {
        // ScannerRequested is never cleared, so only the first call on this instance has any
        // effect.
        if(ScannerRequested) 
        {
            return;
        }

        ScannerRequested = true;

        // StartCoroutine needs an active object, so the panel is activated first.
        if(!gameObject.activeSelf) 
        {
            gameObject.SetActive(true);
        }

        TransitionObject.SetActive(true);
        TransitionAnimation.OpenCloseObjectAnimation();
        StartCoroutine(StartScannerScene());
    }

    private IEnumerator StartScannerScene() 
    {
        // Polling starts after two seconds and repeats every 0.5 s. If contents are ready at 3.2
        // s, the checks at 2.0, 2.5 and 3.0 fail and the scene loads at 3.5 s.
        yield return new WaitForSeconds(2f);

        while(!WaypointManager.GetInstance().AreWaypointContentsLoaded()) 
        {
            yield return new WaitForSeconds(0.5f);
        }

        Application.backgroundLoadingPriority = ThreadPriority.Low;
        WaypointManager.GetInstance().CommitChanges();
        EventManager.GetInstance().CommitChanges();
        GC.Collect();

        AConfigurationCamera.GetInstance().GoToScene("Scanner");
    }
}
