/*
 * Two-state button made of child objects named BaseName plus "Off" and "On" and of scene objects
 * named BaseName plus "OffAnimation" and "OnAnimation". Each Toggle flips buttonEnabled and
 * animates both states, or sets the objects active where an animation is absent. It then enables
 * or disables the camera flash, or flips the camera, according to Action.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
    [SerializeField]
    protected BUTTON_ACTION Action; // l'action recu par celui ci
    [SerializeField]
    protected string BaseName; // Nom de base commun a tous

    // runtime
    protected bool buttonEnabled = false;
    protected GameObject Off; // bouton off
    protected GameObject On; // bouton on
    protected EasyTween OffAnimation;
    protected EasyTween OnAnimation;

    // Use this for initialization
    void Start()
    {
        Off = transform.Find(BaseName + "Off").gameObject; // off only visible
        On = transform.Find(BaseName + "On").gameObject; // on only visible

        OffAnimation = GameObject.Find(BaseName + "OffAnimation").GetComponent<EasyTween>();
        OnAnimation = GameObject.Find(BaseName + "OnAnimation").GetComponent<EasyTween>();

        Off.SetActive(false);
        OnAnimation.ChangeSetState(true);
    }

    public void Toggle()
    {
        buttonEnabled = !buttonEnabled;

        if (OffAnimation)
            OffAnimation.OpenCloseObjectAnimation();
        else
            Off.SetActive(!buttonEnabled);

        if (OnAnimation)
            OnAnimation.OpenCloseObjectAnimation();
        else
            On.SetActive(buttonEnabled);

        // Any other Action value changes only the visuals.
        switch (Action)
        {
            case BUTTON_ACTION.FLASH:

                AConfigurationCamera.GetInstance().EnableFlash(buttonEnabled);
                break;

            case BUTTON_ACTION.CAMERA_FLIP:

                AConfigurationCamera.GetInstance().ToggleCam();
                break;
        }
    }
}
