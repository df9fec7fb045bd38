using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notification panel of the scanner: a logo chosen by NotificationTypeLogo, a title and a text,
/// opened with its EasyTween. Its close button closes it through the same EasyTween.
/// </summary>
public class NotificationScannerManager : MonoBehaviour
{
    private static NotificationScannerManager instance;

    [SerializeField]
    private EasyTween Animation;
    [SerializeField]
    private Image Logo;
    [SerializeField]
    private Sprite[] Logos; // indexed by NotificationTypeLogo: 0 warning, 1 search, 2 beacon
    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text Text;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Several instance of NotificationScannerManager");
            Destroy(this);
        }
    }

    public static NotificationScannerManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// An already open panel only gets its contents replaced.
    /// </summary>
    public void ShowNotificationWithText(NotificationTypeLogo type, string title, string text)
    {
        if ((int)type < Logos.Length)
            Logo.sprite = Logos[(int)type];
        Title.text = title;
        Text.text = text;

        if (!Animation.IsObjectOpened())
            Animation.OpenCloseObjectAnimation();
    }
}
