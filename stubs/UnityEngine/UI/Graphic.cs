// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Image and Text: UI elements with a colour,
// a raycast target and a RectTransform, drawn by their Canvas.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {

        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite;
        public bool fillClockwise = true;

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        /// <summary>Sizes the rect to the sprite's pixels (at the canvas' 100 pixels per unit).</summary>
        public override void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            rectTransform.sizeDelta = sprite.rect.size * (100f / sprite.pixelsPerUnit);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
