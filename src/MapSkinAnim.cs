/*
 * Plays short tweened "shake" or "change" effects relative to the local position and scale
 * recorded in Awake. Any other non-empty name is passed on as a Spine animation. PlayAnim calls
 * Recover first, so a new effect always starts from the recorded baseline instead of a mid-tween
 * state.
 */
using QuabeRex.Actions;
using QuabeRex.Utils;
using UnityEngine;

public class MapSkinAnim : MonoBehaviour {

	/// <summary>
	/// Captured once in Awake. Every tween target is an offset or multiplier of these values, and
	/// Recover restores them.
	/// </summary>
	private Vector3 _pos;
	private Vector3 _scale;

    private MTActionState _animActionState;

    private string _animName;
    public string CurrAnimName { get { return _animName; }}

    public void PlayAnim(string animName, bool loop = false, float startTime = 0.0f) {
		Recover();

        _animName = animName;
		if ("shake" == _animName) {
			// Example: a base scale of (1, 1, 1) squashes to (1.041, 0.935, 1), then returns to
			// (1, 1, 1). Z is left unchanged.
			MTScaleTo squash = new MTScaleTo(0.133333343267441f, _scale.x * 1.041f, _scale.y * 0.935f, _scale.z);
			MTScaleTo restore = new MTScaleTo(0.183333340287209f, _scale.x, _scale.y, _scale.z);
			_animActionState = gameObject.RunAction(new MTSequence(squash, restore));
		} else if ("change" == _animName) {
			// Each MTSpawn runs its move and scale in parallel, and MTSequence runs the six steps
			// in order. Steps 4 and 6 return to the baseline position and scale.
			MTSpawn step1 = new MTSpawn(
				new MTMoveTo(0.133333343267441f, _pos + new Vector3(0.021f, 0.219f, 0f), false),
                new MTScaleTo(0.133333343267441f, _scale.x * 0.983f, _scale.y * 0.972f, _scale.z)
			);
			MTSpawn step2 = new MTSpawn(
				new MTMoveTo(0.0500000007450581f, _pos + new Vector3(0.0065f, 0.219f, 0f), false),
                new MTScaleTo(0.0500000007450581f, _scale.x * 0.995f, _scale.y * 0.955f, _scale.z)
			);
			MTSpawn step3 = new MTSpawn(
				new MTMoveTo(0.0333333350718021f, _pos + new Vector3(0.005f, 0.0365f, 0f), false),
                new MTScaleTo(0.0333333350718021f, _scale.x * 0.996f, _scale.y * 0.929f, _scale.z)
			);
			MTSpawn step4 = new MTSpawn(
                new MTMoveTo(0.0500000007450581f, _pos, false),
				new MTScaleTo(0.0500000007450581f, _scale.x, _scale.y, _scale.z)
			);
            MTSpawn step5 = new MTSpawn(
                new MTMoveTo(0.100000001490116f, _pos + new Vector3(-0.0045f, -0.158f, 0f), false),
                new MTScaleTo(0.100000001490116f, _scale.x * 1.037f, _scale.y * 0.923f, _scale.z)
            );
            MTSpawn step6 = new MTSpawn(
                new MTMoveTo(0.100000001490116f, _pos, false),
                new MTScaleTo(0.100000001490116f, _scale.x, _scale.y, _scale.z)
            );

            _animActionState = gameObject.RunAction(new MTSequence(step1, step2, step3, step4, step5, step6));
        } else if (!string.IsNullOrEmpty(animName)) {
            // The Spine branch stores no action state, so Recover stops only tween actions,
            // although _animName is still recorded.
            gameObject.ShowSpineAnim(animName, loop, startTime);
        }
    }

    /// <summary>
    /// Stops any running tween, clears the current name and snaps the transform back to the
    /// baseline from Awake.
    /// </summary>
    public void Recover() {
        MTActionManager.StopAction(_animActionState);
		_animActionState = null;
        _animName = string.Empty;
		transform.localPosition = _pos;
		transform.localScale = _scale;
    }

	void Awake()
	{
		_pos = transform.localPosition;
		_scale = transform.localScale;
	}
}
