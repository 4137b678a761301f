/*
 * Get and Set use the same lookup order, so a fade reads its start from the same kind of component
 * it then writes: the object's first CanvasGroup, else child sprites, else UI graphics.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRex.Actions
{
    /// Reads and sets the opacity of an object: its CanvasGroup if it has one, else the colours of its sprites and UI graphics.
    internal static class MTAlpha
    {
        public static float Get(GameObject target)
        {
            CanvasGroup[] group = target.GetComponents<CanvasGroup>();
            // Only CanvasGroups on the object itself are checked, not those on its children.
            if (group.Length > 0) return group[0].alpha;
            SpriteRenderer[] sprites = target.GetComponentsInChildren<SpriteRenderer>();
            // The first sprite in the hierarchy stands for all of them.
            if (sprites.Length > 0) return sprites[0].color.a;
            Graphic graphic = target.GetComponentInChildren<Graphic>();
            if (graphic != null) return graphic.color.a;
            // If nothing is found the object counts as fully opaque.
            return 1f;
        }

        public static void Set(GameObject target, float alpha)
        {
            CanvasGroup[] group = target.GetComponents<CanvasGroup>();
            if (group.Length > 0)
            {
                // Only the first group is set, and the colours of the children are left unchanged.
                group[0].alpha = alpha;
                return;
            }
            // Without a group, every active child sprite and every active graphic is set, each
            // keeping its own RGB.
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
