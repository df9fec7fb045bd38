/*
 * Score bubble kept as a single instance. Start finds the bubble's image and text by path and
 * subscribes to the data-ready event, which sets the logo from the current event's score type and
 * marks the manager initialized. After that, Update copies the current visitor's score to the text
 * whenever it changes. Show and Hide drive the same open/close animation, guarded by Visible so it
 * flips only on a real change, and Show can schedule a Hide after TimeDisplayed seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreUIManager : MonoBehaviour
{
    private static ScoreUIManager instance;

    [SerializeField]
    private float TimeDisplayed = 5.0f;
    [SerializeField]
    private ScoreType Type;
    [SerializeField]
    private ScoreInfo[] ScoreInfos; // correspond le logo en fonction du type

    [SerializeField]
    private EasyTween Animation;

    private float mScore = 0;
    private bool Initialized = false;
    private Image Image;
    private Text Point;
    private bool Visible = false;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Several instance of ScoreUIManager");
            // Removes only this component from the duplicate, not its GameObject.
            Destroy(this);
        }
    }

    public static ScoreUIManager GetInstance()
    {
        return instance;
    }

    public void Show(bool autoHide = true)
    {
        // While visible, a pending hide is cancelled and, with autoHide, restarted, so the bubble
        // stays up a full TimeDisplayed after the last call.
        if (Visible)
        {
            StopAllCoroutines();
            if (autoHide)
                StartCoroutine(HideCoroutine());
            return;
        }
        Visible = true;
        Animation.OpenCloseObjectAnimation();
        if (autoHide)
            StartCoroutine(HideCoroutine());
    }

    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(TimeDisplayed);

        Hide();
    }

    public void Hide()
    {
        if (!Visible)
            return;
        Visible = false;
        Animation.OpenCloseObjectAnimation();
    }

    // Use this for initialization
    void Start()
    {
        Image = GameObject.Find("Bubble-Score/Image").gameObject.GetComponent<Image>();
        Point = GameObject.Find("Bubble-Score/Point").gameObject.GetComponent<Text>();

        Point.text = "...";

        SetLogoScore(Type);
        EventStarter.GetInstance().OnDataReady += SetupInfos;
    }

    void SetupInfos()
    {
        SetLogoScore((ScoreType)EventManager.GetInstance().CurrentEvent.ScoreType);
        // With no visitor yet, Update shows the score once one has points.
        if (VisitorManager.GetInstance().CurrentVisitor != null)
            UpdateScore();

        Initialized = true;
    }

    /// <summary>
    /// If no entry matches, both Type and the sprite are left unchanged.
    /// </summary>
    public void SetLogoScore(ScoreType type)
    {
        foreach (ScoreInfo elem in ScoreInfos)
        {
            if (elem.type == type)
            {
                Type = type;
                Image.sprite = elem.image;
                return;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // mScore caches the last shown score, so the text is rewritten only when the visitor's
        // score differs.
        if (Initialized && VisitorManager.GetInstance().CurrentVisitor != null &&
            mScore != VisitorManager.GetInstance().CurrentVisitor.VisitorData.Score)
        {
            UpdateScore();
        }
    }

    void UpdateScore()
    {
        mScore = VisitorManager.GetInstance().CurrentVisitor.VisitorData.Score;
        Point.text = VisitorManager.GetInstance().CurrentVisitor.VisitorData.Score.ToString();
    }

    public Sprite GetCurrentSprite()
    {
        return Image.sprite;
    }
}
