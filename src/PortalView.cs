/*
 * Sets a portal cell's looping idle animation whenever its model is assigned.
 */
using UnityEngine;
using Spine.Unity;

public class PortalView : MonoBehaviour
{
	CellModel _model;
	public CellModel model
	{
		get { return _model; }
		set
		{
			_model = value; 
			OnDirectionChange();
		}
	}

	void OnDirectionChange()
	{
		SkeletonAnimation anim = gameObject.GetComponent<SkeletonAnimation>();
		if (anim != null)
		{
			anim.loop = true;
			// Teleporter cells use "still_bth" and other cells use "still_top"; the model must not
			// be null.
			if (_model.isInTeleporter)
			{
				anim.AnimationName = "still_bth";
			}
			else
			{
				anim.AnimationName = "still_top";
			}
		}
	}
}
