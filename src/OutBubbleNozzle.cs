/*
 * Nozzle view that rotates to face its model's direction and plays a bubble launch. ShowPopAnim
 * plays the launch animation and, after a short hold, grows a child bubble from a tenth of its
 * size while moving it one local unit out of the nozzle, then destroys it. A separate
 * flying-bubble effect travels in world space over the same time.
 */
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class OutBubbleNozzle : ItemView
{
	public OutBubbleNozzleModel nozzle
	{ 
		get { return _model as OutBubbleNozzleModel; }
	}

	public override void UpdateView()
	{
		OnDirectionChange();
	}

	void OnDirectionChange()
	{
		Vector2 direction = nozzle.direction;
		Vector3 localAngles = new Vector3(0f, 0f, 0f);
		// The art points up by default: down turns 180°, left 90° and right 270°, and any other
		// direction, including up, stays at 0.
		if (direction == Vector2.down)
			localAngles.z = 180f;
		else if (direction == Vector2.left)
			localAngles.z = 90f;
		else if (direction == Vector2.right)
			localAngles.z = 270f;

		this.transform.localEulerAngles = localAngles;
	}

	public void ShowPopAnim()
	{
		float bubbleScale = 1f;
		Vector3 originalPos = new Vector3(0f, 0f, -0.01f);
		Vector3 bubblePos = new Vector3(0f, bubbleScale, originalPos.z);

		ShowAnim("launch");

		// Holds for 0.1 s and then moves for 0.3 s, so each pop lasts 0.4 s before the bubble is
		// destroyed.
		float holdingTime = 0.1f, movingTime = 0.4f - holdingTime;

		GameObject bubbleObj = AssetUtility.CreateBubble(true);
		Vector3 bubbleScaleOriginal = bubbleObj.transform.localScale;
		float shrinkScale = 0.1f;
		bubbleObj.transform.localScale = new Vector3(bubbleScaleOriginal.x * shrinkScale, bubbleScaleOriginal.y * shrinkScale, bubbleScaleOriginal.z * shrinkScale);
		bubbleObj.transform.localPosition = originalPos;

		// Scaling by 1 / 0.1 = 10 over the move brings the bubble back to its original scale.
		MTSpawn spawn = new MTSpawn(
			new MTMoveTo(movingTime, bubblePos),
			new MTScaleBy(movingTime, 1f / shrinkScale)
		);
		bubbleObj.RunActions(new MTDelayTime(holdingTime), spawn, new MTDestroy());
		TransformUtil.AddChild(this.transform, bubbleObj.transform, false);

		// The -0.01 local depth applies only to the child bubble; the world-space effect below
		// uses a flat offset.
		originalPos.z = 0f;
		bubblePos.z = 0f;

		GameObject flyingBubble = AssetUtility.InstantiatePrefab("Effects/Particle/Bubble/bubble_flying", true, true, true);
		flyingBubble.transform.position = transform.position;
		// Moves to this nozzle's position plus (0, 1, 0), lingers 0.1 s, and is then destroyed.
		flyingBubble.RunActions(new MTDelayTime(holdingTime),
			new MTMoveTo(movingTime, transform.position + bubblePos, true),
			new MTDelayTime(0.1f),
			new MTDestroy()
		);
	}
}
