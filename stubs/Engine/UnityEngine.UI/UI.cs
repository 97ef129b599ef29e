// Stand-in for Unity's UI package (UnityEngine.UI): graphics, text, button and input field with their state only (nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour, IRectComponent
    {
        private static readonly Material s_DefaultMaterial = new Material { name = "Default UI Material" };
        private Color m_Color = Color.white;
        private Material m_Material;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Material material
        {
            get { return m_Material ?? s_DefaultMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            // Uses the sprite's pixel rect as it is, without the pixels-per-unit scaling that
            // Unity's Image applies.
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour, IRectComponent
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Not in Unity's Button: fires onClick at once if interactable, enabled and active in the
        /// hierarchy.
        /// </summary>
        public void Click()
        {
            if (interactable && enabled && gameObject.activeInHierarchy)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
