/*
 * Once event data is ready, asks the API for pictures if the visitor has none yet, then runs the
 * fresque's start coroutine.
 */
using UnityEngine;
using Vuforia;

public class FresqueLoader : MonoBehaviour
{
    [SerializeField]
    private Fresque fresque;

    private void Start()
    {
        EventStarter.GetInstance().OnDataReady += DoStart;
    }

    private void DoStart()
    {
        // The picture request is skipped when there is no `APIManager` or pictures are already
        // loaded.
        if (APIManager.GetInstance() != null && VisitorManager.GetInstance().GetPicturesCount() == 0) APIManager.GetInstance().GetPictures();

        StartCoroutine(fresque.DoStart());
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        EventStarter.GetInstance().OnDataReady -= DoStart;
    }
}
