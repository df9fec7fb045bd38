using UnityEngine;

/// <summary>
/// Page dots for waypoint pages.
/// </summary>
public class PaginatorWayPointBehaviour : MonoBehaviour
{
    [SerializeField]
    private EasyTween[] Animations;
    [SerializeField]
    private GameObject[] GameObjects;

    private bool isActived = true;
    private int LitPage = -1;

    /// <summary>
    /// Disabling hides every dot and makes the page setters do nothing until it is re-enabled.
    /// </summary>
    public void SetActive(bool enable)
    {
        isActived = enable;
        if (!enable)
        {
            for (int i = 0; i < GameObjects.Length; ++i)
            {
                GameObjects[i].SetActive(false);
            }
        }
    }

    public void SetTotalPageNumber(int nb)
    {
        if (!isActived)
            return;
        // Example: with nb = 3 and 5 dots, dots 0 to 2 are shown and dots 3 and 4 are hidden.
        for (int i = 0; i < nb && i < GameObjects.Length; ++i)
        {
            GameObjects[i].SetActive(true);
        }
        for (int i = nb; i < GameObjects.Length; ++i)
        {
            GameObjects[i].SetActive(false);
        }
    }

    public void SetPageNumber(int nb)
    {
        if (!isActived)
            return;
        if (nb >= Animations.Length)
            return; // qq chose de faux

        // Each call flips the lit dot off and the current one on, so exactly one dot stays lit.
        if (LitPage >= 0) // set previous one as OFF
        {
            Animations[LitPage].OpenCloseObjectAnimation();
        }
        Animations[nb].OpenCloseObjectAnimation();
        LitPage = nb;
    }
}
