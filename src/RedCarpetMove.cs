/*
 * Animates a red carpet piece. Enabling it loops the "go" animation and fades the sprite in, and
 * FadeAway fades the object out while sliding it 0.2 to the left, then destroys it.
 */
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class RedCarpetMove : MonoBehaviour
{
	public SpriteRenderer sprite;
	public Spine.Unity.SkeletonAnimation _anim;
	public bool isLeft = false;

	void OnEnable()
	{
		_anim.AnimationName = "go" ;
		_anim.loop = true;
		this.gameObject.SetAlpha(1f);
		// Alpha starts at 0 so the 0.12 s fade-in is visible each time the object is enabled.
		sprite.color = new Color(1f, 1f, 1f, 0f);
		sprite.gameObject.RunAction(new MTFadeIn(0.12f));
	}

	public void FadeAway()
	{
		MTSpawn spawn = new MTSpawn(
			new MTFadeOut(0.1f),
			new MTMoveTo(0.1f, transform.localPosition + new Vector3(-0.2f, 0, 0))
		);
		gameObject.RunActions(spawn, new MTDestroy());
	}
}
