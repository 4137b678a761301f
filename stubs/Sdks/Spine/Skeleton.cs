// Stand-in for the Spine runtime's Skeleton (Spine): skin, slots, attachments and colour kept as set; poses draw nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        private readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();
        private Color _color = new Color(1f, 1f, 1f, 1f);

        public Skeleton(SkeletonData data)
        {
            Data = data;
            Skin = data.DefaultSkin;
        }

        public SkeletonData Data { get; private set; }

        public Skin Skin { get; set; }

        public void SetSkin(string skinName)
        {
            Skin = Data.FindSkin(skinName);
        }

        public Slot FindSlot(string slotName)
        {
            Slot slot;
            // A name the skeleton lacks gets a new empty slot here, where Spine's FindSlot returns
            // null.
            if (!_slots.TryGetValue(slotName, out slot))
            {
                slot = new Slot(slotName);
                _slots[slotName] = slot;
            }
            return slot;
        }

        public void SetAttachment(string slotName, string attachmentName)
        {
            FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        }

        public void SetToSetupPose()
        {
        }

        public void SetBonesToSetupPose()
        {
        }

        public void PoseWithAnimation(string animationName, float time, bool loop)
        {
        }

        public Color GetColor()
        {
            return _color;
        }

        public void SetColor(Color color)
        {
            _color = color;
        }
    }
}
