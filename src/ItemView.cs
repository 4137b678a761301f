/*
 * Base behaviour for board item views. Assigning the model runs InitView, UpdateView and
 * PostInitView in that order; this parents the view under the current grid, resets the four corner
 * flags and captures the first child's starting transform. The Spine animation is looked up lazily
 * and its Complete event is hooked to OnAnimCompleteDelegate, which subclasses override, and
 * OnRecycled unhooks it. Skins and animations go through SetAnimSkin, ShowAnim and AddAnim, which
 * re-apply the level's grid mask when the item is masked. HP changes either refresh the view or,
 * once the model is dead, ask the current grid to destroy the item.
 */
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Actions;

public abstract class ItemView : MonoBehaviour
{
	protected ItemModel _model;

	[HideInInspector]
	public bool leftUpActive = true;

	[HideInInspector]
	public bool leftDownActive = true;

	[HideInInspector]
	public bool rightUpActive = true;

	[HideInInspector]
	public bool rightDownActive = true;

	bool _isGridMasked = false;
	public bool isGridMasked
	{
		get { return _isGridMasked; }
		// The flag is always stored, but the mask is applied or removed only when a current
		// LevelController and its grid mask exist; otherwise the flag takes effect only at a later
		// SetAnimSkin.
		set
		{
			this._isGridMasked = value;
			var lc = LevelController.Current;
			if (lc != null)
			{
				GridMask gridMask = lc.gridMask;
				if (gridMask != null)
				{
					if (this._isGridMasked)
						gridMask.MaskGameObject(gameObject);
					else
						gridMask.UnmaskGameObject(gameObject);
				}
			}
		}
	}

	[HideInInspector]
	public GameObject pooledObj;

	[HideInInspector]
	public Transform childNode;

	[HideInInspector]
	public Vector3 childNodeInitLocalPos;

	[HideInInspector]
	public Vector3 childNOdeInitLocalScale;

	public virtual void UpdateHolder(Grid grid)
	{
	}

	/// <summary>
	/// Depth is the grid's z order for the model's cell plus the subclass offset _zOffset, so the
	/// model must already be set.
	/// </summary>
	public void AdjustZOrder(Grid grid)
	{
		Vector3 pos = transform.localPosition;
		pos.z = grid.GetZOrder(model.row, model.col) + _zOffset;
		transform.localPosition = pos;
	}

	public string AnimPrefix { get { return _animPrefix; } }

	protected float _zOffset = 0f;

	protected string _animPrefix;

	/// <summary>
	/// Setting the model runs the whole view setup, and InitView reads LevelController.Current
	/// without a null check, so a current level must exist.
	/// </summary>
	public virtual ItemModel model { 
		get { return _model; }
		set {
			_model = value;
			InitView();
			UpdateView();
			PostInitView();
		}
	}

	private MeshRenderer _spriteRenderer = null;
	/// <summary>
	/// Cached on first access: the renderer on this object, or else the first one found among its
	/// children.
	/// </summary>
	private MeshRenderer spriteRenderer
	{
		get
		{
			if (this._spriteRenderer == null && this.gameObject != null)
			{
				this._spriteRenderer = this.GetComponent< MeshRenderer >();
				if (this._spriteRenderer == null)
				{
					this._spriteRenderer = this.gameObject.GetComponentInChildren< MeshRenderer >();
				}
			}
			return this._spriteRenderer;
		}
	}

	protected Spine.Unity.SkeletonAnimation _anim;
	/// <summary>
	/// The first successful lookup calls ResetComplete on the animation state before subscribing.
	/// Nothing is cached when no component is found, so the lookup repeats on each access.
	/// </summary>
	public Spine.Unity.SkeletonAnimation anim { 
		get {
			if (_anim == null && gameObject != null)
			{
				_anim = gameObject.GetComponentInChildren< Spine.Unity.SkeletonAnimation >();
				if (_anim != null)
				{
					this._anim.state.ResetComplete();
					this._anim.state.Complete += OnAnimCompleteDelegate;
				}
			}
			return _anim;
		}
	}

	/// <summary>
	/// Reading anim here may itself find and subscribe an animation, which is then unsubscribed at
	/// once. Clearing _anim makes the next access look it up and subscribe again.
	/// </summary>
	public virtual void OnRecycled()
	{
		if (this.anim != null)
		{
			this._anim.state.Complete -= OnAnimCompleteDelegate;
			this._anim = null;
		}
	}

	public virtual void OnAnimCompleteDelegate(Spine.TrackEntry trackEntry)
	{
		
	}

	public string animSkin {
		get {
			if (anim != null)
				return _anim.Skeleton.Skin.Name;
			return null;
		}
	}

	public virtual int row { get { return _model.row; } }

	public virtual int col { get { return _model.col; } }

	/// <summary>
	/// The base version only hides a dead item; the parameters serve overrides that pick a skin and
	/// animation.
	/// </summary>
	protected virtual void UpdateAnimSkin(string animName = null, bool loop = false, float startTime = 0.0f)
	{
		if (_model.isDead)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void SetAnimSkin(string skinName, string animName = null, bool loop = false, float startTime = 0.0f)
	{
		// Nothing happens when skinName is null or no animation exists, and animName is then
		// ignored as well.
		if (skinName != null && this.anim != null)
		{
			_anim.Skeleton.SetSkin(skinName);

			// Changing the skin swaps attachments, so the mask is applied again to the animation
			// object while the item is masked.
			if (this.isGridMasked && LevelController.Current != null && LevelController.Current.gridMask != null)
			{
				LevelController.Current.gridMask.MaskGameObject(_anim.gameObject);
			}

			if (animName != null)
			{
				this.ShowAnim(animName, loop, startTime);
			}
		}
	}

	public string GetAnimSkin()
	{
		// Reads _anim directly, so anim must have been looked up before this call.
		return this._anim.initialSkinName;
	}

	public virtual void OnHPChange()
	{
		if (_model.isDead)
		{
			DestroySelf();
		}
		else
		{
			UpdateView();
		}
	}

	protected void DestroySelf()
	{
		if(LevelController.Current != null)
		{
			Grid currGridView = LevelController.Current.currGridView;
			if(currGridView != null)
				currGridView.DestroyItem(this, true);
		}
	}

	public virtual void UpdateView()
	{
		UpdateAnimSkin();
	}

	protected virtual void InitView()
	{
		Grid currGridView = LevelController.Current.currGridView;
		if (currGridView != null)
			UpdateHolder(currGridView);
		// A default mix of 0 makes later animation changes switch without blending.
		if (this.anim != null)
			this.anim.AnimationState.Data.DefaultMix = 0.0f;

		// The first child's local position and scale are saved as its rest state; Obstacle's jump,
		// for example, moves and scales childNode.
		if (this.transform.childCount > 0)
		{
			this.childNode = this.transform.GetChild(0);
			this.childNodeInitLocalPos = this.childNode.localPosition;
			this.childNOdeInitLocalScale = this.childNode.localScale;
		}

		this.leftUpActive = true;
		this.leftDownActive = true;
		this.rightUpActive = true;
		this.rightDownActive = true;
	}

	protected virtual void PostInitView()
	{
	}

	public virtual bool ShowCollectAnim(int index)
	{
		if (index < 0)
			return false;
		return true;
	}

	/// <summary>
	/// Places the item at x = column and y = row while keeping its current depth, so one grid cell
	/// equals one local unit.
	/// </summary>
	public virtual void ResetPosition()
	{
		transform.localPosition = new Vector3(col, row, transform.localPosition.z);
	}

	public void ShowAnim(string animName, bool loop = false, float startTime = 0f, bool setUpPose = true)
	{
		// Returns silently when there is no animation or the skeleton data has no animation by
		// that name.
		if (anim == null)
			return;

		if (_anim.Skeleton.Data.FindAnimation(animName) == null)
		{
			return;
		}

		// Clearing the name first makes assigning the same name again restart the animation.
		// setUpPose resets bones and attachments left over from the previous animation.
		_anim.AnimationName = null;
		_anim.loop = loop;
		if (setUpPose)
		{
			_anim.Skeleton.SetToSetupPose();
		}
		_anim.AnimationName = animName;
		// Advancing by startTime seconds starts the animation that far in.
		_anim.Update(startTime);
	}

	public void AddAnim(string animName, bool loop = false, float delay = 0.0f)
	{
		if (anim == null)
			return;
		// Queued on track 0 after the current entry, delayed by delay seconds.
		this.anim.AnimationState.AddAnimation(0, animName, loop, delay);
	}

	/// <summary>
	/// Maps a direction to an animation suffix: up "_u", right "_r", down "_d", left "_l", and the
	/// four DirectionUtil diagonals "_lu", "_ru", "_ld" and "_rd". Any other vector gives an empty
	/// string.
	/// </summary>
	public string GetDirectionalName(Vector2 direction, bool hasHorizontalInfo)
	{
		// Without horizontal info, diagonals collapse to their vertical part, so left-up gives
		// "_u" and right-down gives "_d".
		if (!hasHorizontalInfo)
		{
			if (direction == DirectionUtil.v2LeftUp || direction == DirectionUtil.v2RightUp)
				direction = Vector2.up;
			else if (direction == DirectionUtil.v2LeftDown || direction == DirectionUtil.v2RightDown)
				direction = Vector2.down;
		}
		
		string aniDirName = string.Empty;
		if (direction == Vector2.up)
			aniDirName = "_u";
		else if (direction == Vector2.right)
			aniDirName = "_r";
		else if (direction == Vector2.down)
			aniDirName = "_d";
		else if (direction == Vector2.left)
			aniDirName = "_l";
		else if (direction == DirectionUtil.v2LeftUp)
			aniDirName = "_lu";
		else if (direction == DirectionUtil.v2RightUp)
			aniDirName = "_ru";
		else if (direction == DirectionUtil.v2LeftDown)
			aniDirName = "_ld";
		else if (direction == DirectionUtil.v2RightDown)
			aniDirName = "_rd";
		return aniDirName;
	}
}
