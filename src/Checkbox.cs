using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Answer box of a question page. A tap on its Button flips it (while clicks are enabled) and
/// raises FieldChanged; the select colour tints the box's graphics.
/// </summary>
public class Checkbox : MonoBehaviour
{
    public event Action<bool> FieldChanged;

    [SerializeField]
    private Text Label;
    [SerializeField]
    private Graphic[] Colored; // tinted with the select colour
    [SerializeField]
    private GameObject CheckMark; // shown while checked

    private bool mChecked = false;
    private Button mButton;

    void Start()
    {
        GetButton();
        CheckMark.SetActive(mChecked);
    }

    // Fetched on first use, as setters may run before Start.
    private Button GetButton()
    {
        if (mButton == null)
        {
            mButton = GetComponent<Button>();
            mButton.onClick.AddListener(() => { ToggleBox(true); });
        }
        return mButton;
    }

    public bool IsChecked()
    {
        return mChecked;
    }

    /// <summary>
    /// Flips the box; FieldChanged is raised only when notify is set (taps).
    /// </summary>
    public void ToggleBox(bool notify)
    {
        mChecked = !mChecked;
        CheckMark.SetActive(mChecked);
        if (notify && FieldChanged != null)
            FieldChanged(mChecked);
    }

    public void SetLabel(string text)
    {
        Label.text = text;
    }

    /// <summary>
    /// With apply, repaints the box's graphics with the html colour; without it, or with a colour
    /// that does not parse, does nothing.
    /// </summary>
    public void SetColorSelect(string htmlColor, bool apply)
    {
        Color color;
        if (!apply || !ColorUtility.TryParseHtmlString(htmlColor, out color))
            return;
        foreach (Graphic graphic in Colored)
            graphic.color = color;
    }

    public void SetClickEnable(bool enable)
    {
        GetButton().interactable = enable;
    }
}
