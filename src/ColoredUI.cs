using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the app's theme colour. UpdateExternalElement paints the graphics (Image, Text) of an
/// element built elsewhere, such as a list row, but only those on objects whose name starts with
/// "Colored"; the other graphics keep their own colour.
/// </summary>
public class ColoredUI : MonoBehaviour
{
    private static ColoredUI instance;

    [SerializeField]
    private string HtmlColor = "#2f80ed";

    public string CurrentColor { get { return HtmlColor; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Several instance of ColoredUI");
            Destroy(this);
        }
    }

    public static ColoredUI GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Includes inactive children. The graphic's own alpha is kept, so faded elements stay faded.
    /// </summary>
    public void UpdateExternalElement(GameObject element)
    {
        Color color;
        if (element == null || !ColorUtility.TryParseHtmlString(CurrentColor, out color))
            return;

        foreach (Graphic graphic in element.GetComponentsInChildren<Graphic>(true))
        {
            if (graphic.gameObject.name.StartsWith("Colored"))
            {
                color.a = graphic.color.a;
                graphic.color = color;
            }
        }
    }
}
