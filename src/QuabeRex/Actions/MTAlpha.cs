using UnityEngine;
using UnityEngine.UI;

namespace QuabeRex.Actions
{
    /// Reads and sets the opacity of an object: its CanvasGroup if it has one, else the colours of its sprites and UI graphics.
    internal static class MTAlpha
    {
        public static float Get(GameObject target)
        {
            CanvasGroup group = target.GetComponent<CanvasGroup>();
            if (group != null) return group.alpha;
            SpriteRenderer sprite = target.GetComponentInChildren<SpriteRenderer>();
            if (sprite != null) return sprite.color.a;
            Graphic graphic = target.GetComponentInChildren<Graphic>();
            if (graphic != null) return graphic.color.a;
            return 1f;
        }

        public static void Set(GameObject target, float alpha)
        {
            CanvasGroup group = target.GetComponent<CanvasGroup>();
            if (group != null)
            {
                group.alpha = alpha;
                return;
            }
            foreach (SpriteRenderer sprite in target.GetComponentsInChildren<SpriteRenderer>())
            {
                Color color = sprite.color;
                color.a = alpha;
                sprite.color = color;
            }
            foreach (Graphic graphic in target.GetComponentsInChildren<Graphic>())
            {
                Color color = graphic.color;
                color.a = alpha;
                graphic.color = color;
            }
        }
    }
}
