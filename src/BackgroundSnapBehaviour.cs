/*
 * At start, sizes the Left and Right border panels to split evenly the screen width left beside a
 * photo of PhotoSize.x plus a 100-unit margin.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.

public class BackgroundSnapBehaviour : MonoBehaviour
{
	// Background parameters ( border + image part)

    [SerializeField]
    private RectTransform Top;
    [SerializeField]
    private RectTransform Bottom;
    [SerializeField]
    private RectTransform Left;
    [SerializeField]
    private RectTransform Right;
    [SerializeField]
    private Vector2 PhotoSize = new Vector2(950, 950);

	// Use this for initialization
	void Start ()
    {
        // Example: on a 1920-wide screen, (1920 - 950 - 100) / 2 gives 435 for each side.
        float MenuWidth = (Screen.width - PhotoSize.x - 100) / 2;

        Left.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MenuWidth);
        Right.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MenuWidth);

        Left.localPosition   = new Vector2(-MenuWidth / 2, 0);
        Right.localPosition  = new Vector2(MenuWidth / 2, 0);
    }
}
