/*
 * Item view for obstacles whose skin and animations depend on the obstacle type and its hit
 * points. UpdateView picks a skin such as "Pretzel_" plus hp and then plays the still animation.
 * HP changes play a break effect; pretzels first play a break animation and delay the base refresh
 * or destruction by one second. Directional move, hint, fall and drop animations are built from a
 * prefix plus ItemView's direction suffix, and collected bubbles and pretzels spawn a flying
 * object toward a target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class Obstacle : ItemView
{
	protected bool _isJumping = false;

	public ObstacleModel obstacle { 
		get { return _model as ObstacleModel; }
	}

	public override void UpdateHolder(Grid grid)
	{
		grid.GetHolder(GridHolderType.Obstacles).AddChild(transform, false);
		AdjustZOrder(grid);
	}

	/// <summary>
	/// Types other than pretzel, bubble, container and ice block get no skin, so SetAnimSkin is
	/// skipped. For example, a container with hp 2 uses "Container_2".
	/// </summary>
	protected override void UpdateAnimSkin(string animName = null, bool loop = false, float startTime = 0.0f)
	{
		string skinName = null;
		switch(obstacle.type)
		{
		case ObstacleType.Pretzel:
			skinName = "Pretzel_" + obstacle.hp;
			break;
		case ObstacleType.Bubble:
			skinName = "Bubble";
			break;
		case ObstacleType.Container:
			skinName = "Container_" + obstacle.hp;
			break;
		case ObstacleType.IceBlock:
			skinName = "IceBlock_" + obstacle.hp;
			break;
		}

		if (skinName != null)
			SetAnimSkin(skinName, animName, loop, startTime);
	}

	public override void OnHPChange()
	{
		EffectController.Current.PlayBreakObstacleEffect(this, obstacle.hp);
		if (obstacle.type == ObstacleType.Pretzel)
		{
			// Uses hp + 1, so at hp 2 this plays "Pretzel3_break". The base handling waits one
			// second so the break animation can play.
			ShowAnim("Pretzel" + (obstacle.hp + 1) + "_break");
			StartCoroutine(OnHPChangeAfterSeconds(1f));
		}
		else
			base.OnHPChange();
	}

	public override void UpdateView()
	{
		base.UpdateView();

		ShowStillAnim();
	}

	public virtual void ShowJump()
	{
		// Ignored while a jump is running or when there is no child node; the flag clears when the
		// action chain ends.
		if (_isJumping)
			return;
		if (this.childNode == null)
		{
			return;
		}

		_isJumping = true;

		if(obstacle.type == ObstacleType.Pretzel)
			OnClick();		
		// Each half lasts 1/7 s, and since 1.08 × 0.9259259 ≈ 1, the child returns to its starting
		// scale and height.
		childNode.gameObject.RunActions(
			new MTSpawn(
				new MTMoveBy(0.14285715f, Vector3.up * 0.05f),
				new MTScaleBy(0.14285715f, 1.08f)
			),
			new MTSpawn(
				new MTMoveBy(0.14285715f, Vector3.down * 0.05f),
				new MTScaleBy(0.14285715f, 0.9259259f)
			),
			new MTCallFunc(()=>{
					_isJumping = false;
				}
			)
		);
	}

	/// <summary>
	/// Returns true only when a flying object was created and sent toward target slot index; other
	/// types and failed creation return false.
	/// </summary>
	public override bool ShowCollectAnim(int index)
	{
		if (!base.ShowCollectAnim(index))
			return false;
		if (obstacle.type == ObstacleType.Bubble)
		{
			var obj = AssetUtility.CreateBubble(false);
			if (obj != null)
			{
				obj.transform.position = transform.position;
				var ec = EffectController.Current;
				ec.ItemFlyToTarget(obj, index, ec.uiEffectsHolder);
				return true;
			}
		}
		else if (obstacle.type == ObstacleType.Pretzel)
		{
			// index must be a valid position in the level's targets list.
			var targetModel = LevelController.Current.level.targets[index];
			var obj = AssetUtility.CreateFlyingTargetByTargetModel(targetModel, null);
			if (obj != null)
			{
				obj.transform.position = transform.position;
				var ec = EffectController.Current;
				obj.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
				ec.ItemFlyToTarget(obj, index, ec.uiEffectsHolder);
				return true;
			}
		}
		return false;
	}

	public void ShowDisappearAnim()
	{
		// Only bubbles react, and they go through the same path as losing hit points.
		if (obstacle.type == ObstacleType.Bubble)
		{
			OnHPChange();
		}
	}

	public void ShowStillAnim()
	{
		// Chains and pretzels keep their current animation, while every other type plays "still"
		// once from the setup pose.
		switch (obstacle.type)
		{
		case ObstacleType.Chain:
		case ObstacleType.Pretzel:
			break;
		default:
			ShowAnim("still");
			break; 
		}
	}

	public void ShowHintAnim(Vector2 direction)
	{
		if (obstacle.type == ObstacleType.Bubble)
			ShowAnim("hint" + GetDirectionalName(direction, false), true);
	}

	/// <param name="direction">Target Direction</param>
	public void ShowBubbleMove(Vector2 direction, float startTime = 0f)
	{
		// Keeps diagonals, so a left-down target gives "move2_ld".
		ShowAnim("move2" + GetDirectionalName(direction, true), false, startTime);
	}

	/// <param name="direction">Target Direction</param>
	public void ShowBorderBlockAnim(Vector2 direction)
	{
		ShowAnim("move3" + GetDirectionalName(direction, false));
	}

	/// <param name="direction">Target Direction</param>
	public void ShowMoveAnim(bool active, Vector2 direction, float startTime = 0.0f)
	{
		// Active movers use "move0" with vertical-only suffixes, and passive ones use "move1" with
		// full diagonal suffixes.
		if (active)
			ShowAnim("move0" + GetDirectionalName(direction, false), false, startTime);
		else
			ShowAnim("move1" + GetDirectionalName(direction, true), false, startTime);
	}

	public void ShowFallingAnim(Vector2 direction)
	{
		ShowAnim("falling" + GetDirectionalName(direction, false));
	}

	public void ShowDroppedAnim(Vector2 direction)
	{
		ShowAnim("dropped" + GetDirectionalName(direction, false));
	}

	public void OnClick()
	{
		if (obstacle.type == ObstacleType.Pretzel)
		{
			// Names the current hp, unlike the break animation, which uses hp + 1.
			ShowAnim("Pretzel" + obstacle.hp + "_click");
		}
	}

	private IEnumerator OnHPChangeAfterSeconds(float seconds)
	{
		yield return new WaitForSeconds(seconds);
        // Calls ItemView's version directly, skipping this override so the break effect and
        // animation are not repeated.
        base.OnHPChange();
	}
}
