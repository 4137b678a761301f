// Stand-in for Unity's Image (UnityEngine.UI): keeps the sprite and fill settings; draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled,
        }

        [SerializeField] private Sprite _sprite;
        private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        public virtual void SetNativeSize()
        {
            if (sprite == null)
                return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // Unity divides the sprite rect by pixelsPerUnit; this stub uses the rect size
            // unscaled.
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
