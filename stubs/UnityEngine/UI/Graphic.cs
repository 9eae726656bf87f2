// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Image and Text: UI elements with a colour,
// a raycast target and a RectTransform, drawn by their Canvas.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public Material material;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        public bool fillClockwise = true;
        public bool preserveAspect;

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
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
