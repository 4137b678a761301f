/*
 * Maps sprite names to Sprite assets for the level editor and builds the name strings that pick a
 * tile or target-board icon from an item's type, subtype, color and hit points. Awake copies the
 * inspector array into a name-keyed dictionary and publishes the component through the static
 * current property. Every public lookup funnels into the private dictionary GetSprite, which logs
 * a warning for unknown names and can return a fresh Sprite over the same texture region. Lookups
 * need Awake to have run first, since the dictionary is only created there.
 */
using QuabeRex.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor
{
    public class LEAssets : MonoBehaviour
    {
        /// <summary>
        /// Holds the instance whose Awake ran most recently; OnDestroy resets it to null, so
        /// current is null before any Awake and after teardown.
        /// </summary>
        private static LEAssets _current;

        public Sprite[] sprites;

        private Dictionary<string, Sprite> _sprites;

        public static LEAssets current
        {
            get
            {
                return _current;
            }
        }

        void Awake()
        {
            _current = this;
            // Sprite names become the keys, so two array entries sharing a name make
            // Dictionary.Add throw and stop the loop; null slots are skipped with a warning that
            // reports their index.
            _sprites = new Dictionary<string, Sprite>();
            for (int i = 0, imax = sprites.Length; i < imax; i++)
            {
                Sprite i_sprite = sprites[i];
                if (i_sprite != null)
                {
                    _sprites.Add(i_sprite.name, i_sprite);
                }
                else
                {
                    Debug.LogWarningFormat("[LEAssets::Awake] Missing texture asset at index({0})!", i);
                }
            }
        }

        void OnDestroy()
        {
            _current = null;
        }

        /// <summary>
        /// 获取方块图片
        /// </summary>
        /// <returns>The sprite.</returns>
        public Sprite GetSprite(string name, bool clone = false)
        {
            // Null or empty names return null here without reaching the dictionary, so no warning
            // is logged; this is also the result for item types GetTargetSprite leaves unnamed.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // Requests for ToyUnicorn are served by the envelope1x1 sprite.
            if (name == "ToyUnicorn")
            {
                name = "envelope1x1";
            }
            return GetSprite(_sprites, name, clone);
        }

        /// <summary>
        /// 获取目标看板图标
        /// </summary>
        /// <returns>The cell sprite.</returns>
        public Sprite GetTargetSprite(ItemType type, int subtype, ElementColor color, bool clone = false)
        {
            // Stays null for item types other than Element and Addition, which makes the final
            // lookup return null.
            string i_name = null;
            if (type == ItemType.Element)
            {
                ElementType i_eType = (ElementType)subtype;
                if (i_eType == ElementType.AntiqueBox)
                {
                    i_name = "AntiqueBox_1_has";
                }
                else if (i_eType == ElementType.Climber)
                {
                    i_name = i_eType.ToString() + "_0";
                }
                else if (i_eType == ElementType.EndlessWell)
                {
                    i_name = "Target_" + i_eType.ToString();
                }

                else if (i_eType == ElementType.Alternater){
                    i_name = i_eType.ToString() + "_closed";

                }else if (i_eType == ElementType.Mushroom){
                    i_name = i_eType.ToString() + "_normal";

                }else if (i_eType == ElementType.Stone){
                    i_name="Stone_2";
                }
                else if (i_eType == ElementType.Umbrella)
                {
                    i_name = "Target_" + i_eType.ToString();
                }
                else if (i_eType == ElementType.TrainCarriage)
                {
                    i_name = "LETrainHead";//兼容编辑器，必须只有一个head
                }
                else 
                {
                    // Default naming is <Type>_<Color>_1; Lawnmower drops the trailing _1 and
                    // yields Lawnmower_<Color>.
                    i_name = i_eType.ToString ();
                    i_name = i_name + "_" + color.ToString();
                    if (i_eType != ElementType.Lawnmower)
                    {
                        i_name += "_1";
                    }
                }
            }
            else if (type == ItemType.Addition)
            {
                // Additions use the subtype's enum name plus _1, with no color part.
                i_name = ((AdditionType)subtype).ToString() + "_1";
            }
            return GetSprite(i_name, clone);
        }

        /// <summary>
        /// 获取要素方块lable
        /// </summary>
        /// <returns>The element sprite.</returns>
        /// <param name="type">Type.</param>
        /// <param name="subtype">Subtype.</param>
        /// <param name="color">Color.</param>
        public Sprite GetElementSprite(ElementType type, string subtype = null, ElementColor color = ElementColor.None, int hp = 1, bool clone = false)
        {
            // Null, empty, "0" and "None" all count as having no subtype.
            bool i_empty = string.IsNullOrEmpty(subtype) || subtype == "0" || subtype == "None";
            string i_name = null;
            if (type == ElementType.Alternater)
            {
                // A non-empty subtype is appended with no separator here, unlike the default
                // branch.
                i_name = type.ToString() + (i_empty ? "_closed" : subtype);
            }
            else if (type == ElementType.Mushroom)
            {
                i_name = type.ToString() + (i_empty ? "_normal" : subtype);
            }
            else if (type == ElementType.ColorCopier)
            {
                i_name = type.ToString();
            }
            else if (type == ElementType.TrainTicket)
            {
                i_name = "LETrainTicket";
            }
            else 
            {
                // Builds <Type>[_<subtype>]_<Color>_<hp>; for example subtype "2" with hp 3 gives
                // <Type>_2_<Color>_3, while an empty subtype gives <Type>_<Color>_3. ColorCopier
                // and TrainTicket ignore subtype, color and hp.
                i_name = type.ToString();
                if (!i_empty)
                {
                    i_name = i_name + "_" + subtype;
                }
                i_name = i_name + "_" + color.ToString();
                i_name = i_name + "_" + hp;
            }
            return GetSprite(i_name, clone); 
        }

        /// <summary>
        /// 获得图标
        /// </summary>
        /// <returns>The sprite.</returns>
        /// <param name="sprites">Sprites.</param>
        /// <param name="name">Name.</param>
        private Sprite GetSprite(Dictionary<string, Sprite> sprites, string name, bool clone)
        {
            Sprite i_result = null;
            if (sprites.TryGetValue(name, out i_result))
            {
                // Cloning returns a new Sprite over the same texture and rect instead of the
                // cached dictionary entry.
                if (clone && i_result != null)
                {
                    Rect i_rect = i_result.textureRect;
                    // Sprite.Create takes a pivot normalized to the rect, while pivot is in
                    // pixels; subtracting textureRectOffset and dividing by the rect size converts
                    // it. For example, pivot (32,16) with offset (0,0) and a 64x32 rect gives
                    // (0.5,0.5).
                    Vector2 i_pivot = new Vector2((i_result.pivot.x - i_result.textureRectOffset.x) / i_rect.width, (i_result.pivot.y - i_result.textureRectOffset.y) / i_rect.height);
                    i_result = Sprite.Create(i_result.texture, i_rect, i_pivot);
                }
            }
            else
            {
                // Unknown names return null after this warning.
                Debug.LogWarningFormat("[LEAssets::GetSprite] Can not find sprite asset with name({0})!", name);
            }

            return i_result;
        }
    }
}
