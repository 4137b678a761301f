/*
 * Drives the colour pieces of a Spine umbrella skeleton, where a prefix chosen from the sub-type
 * plus a colour's integer value names both a slot and an attachment. ShowColor fills the plain
 * slots. UpdateView clears those slots through Reset(false) and then fills the slots ending in "s"
 * instead. Reset(true) also returns the skeleton to its setup pose and clears both sets of slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using Spine.Unity;

public class ElementUmbrellaView
{
	private SkeletonAnimation _anim;
	private string _animPrefix;

	public ElementUmbrellaView(SkeletonAnimation anim, int elemSubType)
	{
		_anim = anim;
		int slotOffset = 0;
		// Sub-types above 3 give offset 7, sub-types 2 and 3 give 6, and anything 1 or lower gives
		// 5; for example, sub-type 2 yields the prefix "yusan6_".
		if (elemSubType > 3)
			slotOffset = 7;
		else if (elemSubType > 1)
			slotOffset = 6;
		else
			slotOffset = 5;
		_animPrefix = "yusan" + slotOffset + "_";
	}

    public void ShowColor(List<ElementColor> colors)
    {
        int count = colors.Count;
        for (int i = 0; i < count; i++)
        {
            string slotName = _animPrefix + (int)colors[i];
            _anim.Skeleton.SetAttachment(slotName, slotName);
        }
    }

	public void Reset(bool init)
	{
		if (init)
		{
			_anim.Skeleton.SetToSetupPose();
		}
		// Walks colour values 1 through 7, and a slot missing from the skeleton is skipped. The
		// "s" slots are cleared only when init is true, so UpdateView's Reset(false) leaves them
		// as they are.
		for (int i = 1; i <= 7; ++i)
		{
			string slotName = _animPrefix + (int)i;
			var slot = _anim.Skeleton.FindSlot(slotName);
			if (slot != null)
				slot.Attachment = null;
			if (init)
			{
				slot = _anim.Skeleton.FindSlot(slotName + "s");
				if (slot != null)
					slot.Attachment = null;
			}
		}
	}

    public void UpdateView(List<ElementColor> umbrellaColor, int actualCount)
	{
		Reset(false);
		for (int i = 0; i < actualCount; i++)
		{
			int colorSubType = (int)umbrellaColor[i];
			string slotName = _animPrefix + colorSubType;
			// Only the first actualCount entries are read, so actualCount must not exceed the
			// list's count.
			_anim.Skeleton.SetAttachment(slotName + "s", slotName);
		}
	}
}
