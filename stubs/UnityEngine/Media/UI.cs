// Stands in for Unity's UI API (UnityEngine.UI Graphic/Text/Image/Button, UnityEngine.Canvas):
// no drawing; Text and Image tell the host what the screen shows, Button answers a tap.
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        // Shown only when every Canvas above it (itself included) is enabled, as Unity draws it.
        internal bool Shown()
        {
            if (!enabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && !c.enabled) return false;
            }
            return true;
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        // An empty text shows nothing, so it adds no line.
        internal override string ScreenText() => Shown() && !string.IsNullOrEmpty(text) ? text : null;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public bool preserveAspect;

        public void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (sprite != null && rt != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }

        // An image with no sprite is a plain rectangle: nothing to name.
        internal override string ScreenText() => Shown() && sprite != null ? "[image " + sprite.name + "]" : null;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void OnTap()
        {
            if (interactable && enabled) onClick.Invoke();
        }
    }
}
