/*
 * Holds one level target's progress: the required count from TargetConfig, the eliminated count
 * and a flight-arrival counter. TargetModelChangeInfo carries a change through ModelBinder under
 * the LevelTargets key. A config num of 0 makes the target dynamic, so AddNumReq can grow its
 * requirement. Eliminations notify immediately only for the target types that
 * UpdateTargetsInstantly accepts.
 */
using QuabeRex;

public class TargetModelChangeInfo{
	public TargetModel targetModel;
	public int changeValue;
	public bool showAnim;

	public TargetModelChangeInfo(TargetModel targetModel_, int changeValue_ = 0, bool showAnim_ = true){
		this.targetModel = targetModel_;
		this.changeValue = changeValue_;
		this.showAnim = showAnim_;
	}
}

public class TargetModel
{
	private TargetConfig _conf;
	private int _numReq;
	private int _numElim;
	private int _numFlyArrived;
	
	public TargetModel()
	{
		_conf = new TargetConfig();
		_numReq = _conf.num;
		_numElim = 0;
		_numFlyArrived = 0;
	}

	public TargetModel(TargetConfig conf)
	{
		_conf = conf;
		_numReq = _conf.num;
		_numElim = 0;
		_numFlyArrived = 0;
	}

	public int NumFlyArrived
	{
		get{ return _numFlyArrived; }
		set{ _numFlyArrived = value; }
	}

	public ItemType type
	{
		get{ return _conf.type; }
	}
			
	public int subType
	{
		get{ return _conf.subType; }
	}
			
	public ElementColor color
	{
		get{ return _conf.color; }
	}
	
	public int numReq
	{
		get{ return _numReq; }
	}

	public bool isDynamic
	{
		get { return _conf.num == 0; }
	}
	
	public int numElim
	{
		get{ return _numElim; }
	}
	
	public bool isComplete
	{
		get{ return _numElim >= _numReq; }
	}
	
	public string resource
	{
		get { return _conf.GetResourceURL(); }
	}
			
	public void SetCheatWin()
	{
		_numElim = _numReq;
	}

	public string GetRemain()
	{
		string remain = string.Empty;
		remain = "type:" + type.ToString() + " Color:" + color.ToString() + " Rest:" + GetRemainNum().ToString() + " Res:" + resource;
		return remain;
	}
	
	public int GetRemainNum()
	{
		// The remaining count never goes below zero; for example, 5 required and 7 eliminated
		// gives 0.
		if (_numReq - _numElim > 0) {
			return _numReq - _numElim;
		}
		return 0;
	}
	
	/// <summary>
	/// Collections match on type and subtype only. Elements with the listed subtypes match whatever
	/// their color. All other targets also need an equal color.
	/// </summary>
	public bool EqualItem(ItemType type, int subType, ElementColor color = ElementColor.None)
	{
		if (type == this.type) {
			if (type == ItemType.Collection) {
				return subType == this.subType;
			}
			if (subType == this.subType)
			{
				if (type == ItemType.Element)
				{
					if (subType == 6 || subType == 111 
						|| subType == 23 || subType == 25 
						|| subType == 26 || subType == 28
						|| subType == 38)
					{
						return true;
					}
				}
				return color == this.color;
			}
		}
		return false;
	}
	
	public void AddNumReq(int num)
	{
		// Only dynamic targets accept extra requirement, and the change is sent with its positive
		// delta and no animation.
		if (!isDynamic) {
			return;
		}
		_numReq += num;
		//发送模型变化消息
		ModelBinder.OnPropChanged(ModelPropKey.LevelTargets.ToString(), new TargetModelChangeInfo(this, num, false));
	}
	
	public void AddNumElim(int num)
	{
		_numElim += num;
		if (UpdateTargetsInstantly()) {
			// Sends a negative delta, so eliminating 3 reports -3; other target types get no
			// message from this method.
			ModelBinder.OnPropChanged(ModelPropKey.LevelTargets.ToString(), new TargetModelChangeInfo(this, -num, false));
		}
	}

	private bool UpdateTargetsInstantly()
	{
		// Cotton candy and jam spread on the board with no flight to the bar.
		if ((type == ItemType.Element && subType == 10) || type == ItemType.Jam)
		{
			return true;
		}
		return false;
	}
}
