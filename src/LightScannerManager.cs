using UnityEngine;

public class LightScannerManager : MonoBehaviour
{
    [SerializeField]
    private Fresque fresque;

    // Use this for initialization
    void Start()
    {
        // Loads the data before the pictures are requested. DoStart itself waits until pictures
        // are present.
        WaypointManager.GetInstance().LoadWaypoints();
		EventManager.GetInstance().LoadEvent();
		VisitorManager.GetInstance().LoadVisitor();

        APIManager.GetInstance().GetPictures();
        StartCoroutine(fresque.DoStart());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
