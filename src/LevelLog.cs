using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// Records useful information of player's level playing behavior
/// </summary>
public class LevelLog
{
	/// <summary>
	/// Play record for one level attempt, written to and read back from JSON by the methods below.
	/// </summary>
	public string targetInfo = string.Empty;
    public LevelLogResult result;
    /// <summary>
    /// Continuous elim logs in current level. continuousElim[i] means times of elim with i+1 * elim combo
    /// </summary>
    public int[] continuousElim = new int[10];
    public int level;
    /// <summary>
    /// random seed id
    /// </summary>
    public int seedId;
    /// <summary>
    /// Times of no possible match
    /// </summary>
    public int shuffleCount;
	/// <summary>
	/// Initial moves of current level
	/// </summary>
    public int initMoves;
	/// <summary>
	/// Moves left of current level.
	/// </summary>
    public int currMoves;
	/// <summary>
	/// Times of using props in current level
	/// </summary>
	public int numProps;
	/// <summary>
	/// Times of challenges in current level, including ones lose and win.
	/// </summary>
	public int challengeCount;
	/// <summary>
	/// Obtained coins in current level. negative number means player spended instead.
	/// </summary>
	public int coinObtained;
	/// <summary>
	/// Total seconds used for current level.
	/// </summary>
	public long timePassed;
	/// <summary>
	/// Times of chances that player has explored different tip bombs combination and result in R1 immediately bomb match fell over.
	/// </summary>
	public int bombRound;
	/// <summary>
	/// Times of operation that elements not elim
	/// </summary>
	public int failedOperation;
	/// <summary>
	/// Times of bomb eliminate
	/// </summary>
	public int bombExplode;

    /// <summary>
    /// Count of bombs created in current level play
    /// </summary>
    /// <value>The bomb created.</value>
    private int _bombCreated;
    /// <summary>
    /// 记录活动C本局消耗了几个炸弹。   本计数与数目不相等；可根据分数计算，每10分为一个气球。
    /// </summary>
    private int _bombGenerateCountForEventC;
	private int _addFiveStep;
	public int moveStepLeft;
    /// <summary>
    /// Count of failed times for current level.
    /// </summary>
    /// <value>The failed count.</value>
    public int failedCount;

    public LevelLog()
    {
        // continuousElim[i] counts combos of length i+1, and there are ten slots. They are
        // serialized as continuousElim0 to continuousElim9.
        for (int i = 0; i < continuousElim.Length; ++i) {
            continuousElim[i] = 0;
        }
    }

    public int bombCreated {
        get{ return this._bombCreated; }
        set{ this._bombCreated = value; }
    }

    public int bombGenerateCountForEventC {
        get{ return _bombGenerateCountForEventC; }
    }

    public void AddOneBombForEventC()
    {
        // Counting happens only while the balloon daily event shows awards in the level. Otherwise
        // the call does nothing.
        if(!ActivityManager.Instance.GetIsShowAwardsInLevel(ActivityType.DailyEvent_Balloon))
        {
            return;
        }

        _bombGenerateCountForEventC ++ ;
    }
	
	public int addFiveStep
	{
		get{return _addFiveStep;}
		set{_addFiveStep = value;}
	}

    private Dictionary<string, int> usedProps = new Dictionary<string, int>();
    /// <summary>
    /// Looks only at in-level prop ids, not start props.
    /// </summary>
    public bool HasUsedCertainProp(PropsType type)
    {
        return this.usedProps.ContainsKey(UserModel.GetSystemId(SysteItemType.Prop, type));
    }
    public void AddStartPropUsed(StartPropType type, int num = 1) {
        // None is ignored and does not count toward numProps.
        if(type == StartPropType.None)
        {
            return;
        }
        
        // Keyed by the system id built from the item type and the prop type.
        string id = UserModel.GetSystemId(SysteItemType.StartProp, type);
        if (usedProps.ContainsKey(id)) {
            usedProps [id] = usedProps [id] + num;
        } 
        else {
            usedProps.Add (id, num);
        }
        // numProps grows by one per call, whatever num is. A call with num 3 adds 3 to the
        // dictionary entry but only 1 here.
        ++this.numProps;
    }
	public void AddPropUsed(PropsType type, int num = 1)
	{
		string id = UserModel.GetSystemId(SysteItemType.Prop, type);
		if (usedProps.ContainsKey(id)) {
			usedProps [id] = usedProps [id] + num; 
		} 
		else {
			usedProps.Add (id, num);

		}
        ++this.numProps;
	}

    /// <summary>
    /// usedProps is written as a nested dictionary under "usedProps". The other fields are flat
    /// keys.
    /// </summary>
    public MTJSONObject SerializeToJson() {
        MTJSONObject json = MTJSONObject.CreateDict();
        json.Set("level", this.level);
        json.Set("seedId", this.seedId);
        json.Set("result", (int)this.result);
        json.Set("shuffleCount", this.shuffleCount);
		json.Set("addFiveStep",this.addFiveStep);
        json.Set("initMoves", this.initMoves);
        json.Set("currMoves", this.currMoves);
        json.Set("moveStepLeft",this.moveStepLeft);
		json.Set("targetInfo",this.targetInfo);
        json.Set("bombCreated", this._bombCreated);
        json.Set("numProps", this.numProps);
        json.Set("challengeCount", this.challengeCount);
        json.Set("coinObtained", this.coinObtained);
        json.Set("timePassed", this.timePassed);
        json.Set("bombRound", this.bombRound);
        json.Set("numProps", this.numProps);
        json.Set("failedOperation", this.failedOperation);
        for(int i=0; i<this.continuousElim.Length; ++i) {
            json.Set("continuousElim" + i, this.continuousElim[i]);
        }
        MTJSONObject propsJson = MTJSONObject.CreateDict();
        foreach(KeyValuePair<string,int> kv in this.usedProps) {
            propsJson.Set(kv.Key.ToString(), kv.Value);
        }
        json.Set("usedProps", propsJson);
        return json;
    }
    /// <summary>
    /// Each scalar keeps its current value when its key is absent. usedProps is cleared and rebuilt
    /// from the JSON, not merged.
    /// </summary>
    public void DeserializeToJson(MTJSONObject json) {
        this.level = json.GetInt("level", this.level);
        this.seedId = json.GetInt("seedId", this.seedId);
        // result is stored as its integer value.
        this.result = (LevelLogResult)json.GetInt("result", (int)this.result);
        this.shuffleCount = json.GetInt("shuffleCount", this.shuffleCount);
		this.addFiveStep = json.GetInt("addFiveStep",this.addFiveStep);
        this.initMoves = json.GetInt("initMoves", this.initMoves);
        this.currMoves = json.GetInt("currMoves", this.currMoves);
        this.moveStepLeft=json.GetInt("moveStepLeft",this.moveStepLeft);
		this.targetInfo=json.GetString("targetInfo",this.targetInfo);
        this._bombCreated = json.GetInt("bombCreated",this._bombCreated);
        this.numProps = json.GetInt("numProps", this.numProps);
        this.challengeCount = json.GetInt("challengeCount", this.challengeCount);
        this.coinObtained = json.GetInt("coinObtained", this.coinObtained);
        this.timePassed = json.GetLong("timePassed", this.timePassed);
        this.bombRound = json.GetInt("bombRound", this.bombRound);
        this.failedOperation = json.GetInt("failedOperation", this.failedOperation);
        for(int i=0; i<this.continuousElim.Length; ++i) {
            this.continuousElim[i] = json.GetInt("continuousElim"+i, this.continuousElim[i]);
        }
        this.usedProps.Clear();
        MTJSONObject u = json["usedProps"];
        foreach(KeyValuePair<string, MTJSONObject> kv in u.dict) {
            this.usedProps.Add(kv.Key, kv.Value.i);
        }
    }
}
