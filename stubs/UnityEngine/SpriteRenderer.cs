// Stand-in for Unity's SpriteRenderer (UnityEngine): keeps sprite, colour and flip state.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        private Vector2 _size;
        private bool _sizeSet;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }

        public Vector2 size
        {
            get
            {
                if (_sizeSet || sprite == null)
                    return _size;
                return sprite.rect.size / sprite.pixelsPerUnit;
            }
            set
            {
                _size = value;
                _sizeSet = true;
            }
        }

        public override Bounds bounds
        {
            get
            {
                // The bounds are centred on the position here, ignoring the sprite's pivot and the
                // rotation; Unity's bounds follow the area the sprite is drawn in.
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }
}
