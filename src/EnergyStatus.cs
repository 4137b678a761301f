/*
 * Tracks a user's energy (lives): a stored count bounded by MaxEnergy, a timestamp that drives
 * time-based recovery, and a separate unlimited-energy countdown during which reads report full
 * energy and spending is skipped. RecoverLife is the periodic step. It first burns down unlimited
 * time by the seconds elapsed since LastUnLimitEnergyTime, then turns the seconds elapsed since
 * LastEnergyTime into whole energy points. Every energy change flows through the Energy setter,
 * which restarts the recovery clock when energy drops below full and raises a dirty flag that
 * RecoverLife consumes to refresh the local notification. Unlimited time granted through
 * AddUnLimitTime is held in a cache until UpdateUnlimitedEnergyTime applies it.
 */
using System;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class EnergyStatus
{
    private UserModel _user;

    private int _energy;
    private long _lastEnergyTime;

    private int _unLimitEnergyRemainTime;
    private long _lastUnLimitEnergyTime;

    private int _offlineEnergyRecover;
    /// <summary>
    /// Seconds left until the next recovered point. It is set to a full interval when energy drops
    /// from full, and RecoverLife recomputes it.
    /// </summary>
    public int lastEnergyCount;

    /// <summary>
    /// Unlimited seconds granted by AddUnLimitTime but not yet applied. UpdateUnlimitedEnergyTime
    /// adds them to the remaining time and clears this field.
    /// </summary>
    private int _cachedUnlimitedEnergyTime;
    /// <summary>
    /// Set by the Energy setter for the current user; RecoverLife clears it after updating the life
    /// notification.
    /// </summary>
    bool dirty = false;

    private bool _hasShowUnLimitEnergyTips = false;
    private bool _needShowUnLimitEnergyTips = false;

    public EnergyStatus(UserModel user)
    {
        // Assigned before Reset because the Energy setter that Reset calls reads _user.CurrUser.
        this._user = user;
        this.Reset();
    }

	public void DeserializeFromJson(MTJSONObject curJson)
    {
        // Missing keys keep the current values. Energy is assigned before LastEnergyTime so that
        // the loaded timestamp overwrites any timer restart triggered inside the Energy setter.
        this.Energy = curJson.GetInt("energy", this.RealEnegy);
        this.LastEnergyTime = TimeUtil.GetFixUTCTimestamp(curJson.GetLong("lastEnergyTime", this.LastEnergyTime), true);

        this.UnLimitEnergyRemainTime = curJson.GetInt("unLimitEnergyRemainTime", this.UnLimitEnergyRemainTime);
        this.LastUnLimitEnergyTime = TimeUtil.GetFixUTCTimestamp(curJson.GetLong("lastUnLimitEnergyTime", this.LastUnLimitEnergyTime), true);
    }

	public MTJSONObject SerializeToJson()
    {
        MTJSONObject curJson = MTJSONObject.CreateDict();

        // user
        curJson.Set("energy", this._energy);
        // Timestamps are written as strings. Energy is saved as the stored count, not the full
        // value that the Energy getter reports during unlimited time.
        curJson.Set("lastEnergyTime", this._lastEnergyTime.ToString());

        curJson.Set("unLimitEnergyRemainTime", this._unLimitEnergyRemainTime);
        curJson.Set("lastUnLimitEnergyTime", this._lastUnLimitEnergyTime.ToString());

        return curJson;
    }

    public void Reset()
    {
        this._offlineEnergyRecover = 0;
        this.lastEnergyCount = 0;

        this.Energy = 0;
        this.LastEnergyTime = 0;

        this.UnLimitEnergyRemainTime = 0;
        this.LastUnLimitEnergyTime = 0;

        this._hasShowUnLimitEnergyTips = false;
    }

    public int RealEnegy
    {
        get
        {
            return this._energy;
        }
    }

    public int Energy
    {
        get
        {
            // During unlimited time every read reports MaxEnergy. This also makes IsFull true,
            // which keeps RecoverLife from adding points.
            if (this.IsUnLimitEnergy)
                return this.MaxEnergy;

            return this._energy;
        }
        set
        {
            bool lastIsFull = this.IsFull;
            // The value passes through MathUtil.Between with bounds 0 and MaxEnergy before it is
            // stored.
            this._energy = (int)MathUtil.Between(0, this.MaxEnergy, value);
            // Only a change from full to not full restarts the recovery clock, so a player
            // spending from full waits a whole interval for the first point. Spending while
            // already below full keeps the running clock. Because IsFull reads the Energy getter,
            // no restart happens while unlimited time remains.
            if (lastIsFull && (lastIsFull != this.IsFull))
            {
                this.LastEnergyTime = TimeUtil.GetUTCTimestamp(true);
                this.lastEnergyCount = MaxEnergyTime;
            }

            if (this._user.CurrUser)
            {
                dirty = true;

                ModelBinder.OnPropChanged(ModelPropKey.UserEnergy.ToString(), null);
            }
        }
    }

    public int UnLimitEnergyRemainTime
    {
        get
        {
            if (GameManager.Instance.User == null)
                return 0;

            return this._unLimitEnergyRemainTime;
        }
        set
        {
            // The delta is taken against the unclamped request and sent as the change payload. For
            // example, a field of 30 and a value of -10 give a delta of -40, while 0 is stored.
            int deltaTime = (value - this._unLimitEnergyRemainTime);

            this._unLimitEnergyRemainTime = Math.Max(0, value);

            ModelBinder.OnPropChanged(ModelPropKey.UserUnlimitedEnergy.ToString(), deltaTime);
        }
    }

    public long LastUnLimitEnergyTime
    {
        get
        {
            return this._lastUnLimitEnergyTime;
        }
        set
        {
            this._lastUnLimitEnergyTime = value;
        }
    }

    public bool HasShowUnLimitEnergyTips
    {
        get
        {
            return this._hasShowUnLimitEnergyTips;
        }
    }

    public bool NeedShowUnLimitEnergyTips
    {
        get
        {
            return this._needShowUnLimitEnergyTips;
        }
        set
        {
            this._needShowUnLimitEnergyTips = value;
        }
    }

    public int OfflineEnergyRecover
    {
        get
        {
            return this._offlineEnergyRecover;
        }
    }

    public long LastEnergyTime
    {
        get
        {
            return this._lastEnergyTime;
        }

        set
        {
            this._lastEnergyTime = value;
        }
    }

    public void FullEnergy()
    {
        // Math.Max keeps the top-up at zero when the stored count already reaches the maximum; the
        // sound still plays then.
        int addEnergy = Math.Max(0, MaxEnergy - RealEnegy);
        AddEnergy(addEnergy, TrackGotSource.Recharge, true);
    }

    public void RecoverLife(bool login)
    {
        if (this.UnLimitEnergyRemainTime > 0)
        {
            long nowTime = TimeUtil.GetUTCTimestamp(true);
            // Elapsed seconds are floored at zero, so a clock set backwards cannot add time. The
            // stamp moves to now on every call, so the same seconds are never deducted twice.
            long delta = Math.Max(nowTime - this.LastUnLimitEnergyTime, 0);
            this.LastUnLimitEnergyTime = nowTime;
            if (delta >= 1)
            {
                this.UnLimitEnergyRemainTime -= (int)delta;
            }

            // When the countdown ends, the stored count is topped up to MaxEnergy, so the player
            // leaves unlimited mode full.
            if (this.UnLimitEnergyRemainTime == 0 && RealEnegy < MaxEnergy)
            {
                this.AddEnergy(MaxEnergy - RealEnegy, TrackGotSource.UnLimitEnergyOver);
            }
        }

        if (!this.IsFull)
        {
            // 计算恢复的点数
            long nowTime = TimeUtil.GetUTCTimestamp(true);
            long delta = Math.Max(nowTime - this.LastEnergyTime, 0);
            // Whole intervals become points and the remainder is kept. With an interval of 1800
            // and 4000 elapsed seconds, num is 2 and reserve is 400; LastEnergyTime moves to now
            // minus 400 and lastEnergyCount becomes 1400.
            int num = (int)Math.Floor(delta/ (double)MaxEnergyTime);
            int reserve = (int)(delta % MaxEnergyTime);

            if (num > 0)
            {
                this.LastEnergyTime = nowTime - reserve;
                if (login)
                {
                    int lastLife = this.RealEnegy;
                    this.AddEnergy(num, TrackGotSource.OffLine);
                    // Records the points actually gained after bounding. With 3 stored, a max of 5
                    // and num of 4, this is 2.
                    this._offlineEnergyRecover = Mathf.Max(this.RealEnegy - lastLife, 0);
                }
                else
                {
                    this.AddEnergy(num, TrackGotSource.OnLine);
                }
            }
            // Computed even when no whole interval has passed, so the countdown value stays
            // current.
            lastEnergyCount = MaxEnergyTime - reserve;

            // The notification is refreshed only after an energy change, and only on this not-full
            // path.
            if (dirty)
            {
                Singleton<NotificationManager>.Instance.UpdateLifeLocalNotification(this);
                dirty = false;
            }

            ModelBinder.OnPropChanged(ModelPropKey.UserEnergy.ToString(), null);
        }
    }

    public void AddEnergy(int num, TrackGotSource trackSource, bool playSound = false)
    {
        int lastEnergy = this.Energy;

        // Goes through the Energy setter, so the result is bounded and may restart the recovery
        // clock.
        this.Energy += num;

        if (this._user.CurrUser)
        {
            ScientificRevenueManager.NotifyIncrease("Energys", num, trackSource);
            // Revenue reporting receives the requested amount, while the tracker receives the
            // change actually applied after bounding.
            Tracker.Instance.TrackGetEnergy(this.Energy - lastEnergy, trackSource);
        }
        if (playSound) SoundManager.Instance.GainLife();
    }

    public void ReduceEnergy(int num)
    {
        // No energy is spent while unlimited time remains, and the countdown itself is not
        // affected.
        if (this.IsUnLimitEnergy)
            return;

        ScientificRevenueManager.NotifyReduce("Energys", num, TrackGotSource.PassLevel);

        this.Energy = this.Energy - num;
    }

    public bool IsFull
    {
        get
        {
            return this.Energy >= this.MaxEnergy;
        }
    }

    public bool IsUnLimitEnergy
    {
        get
        {
            return this.UnLimitEnergyRemainTime > 0;
        }
    }

    public int MaxEnergy
    {
        get
        {
            return CommonConfig.energyMax;
        }
    }

    public int MaxEnergyTime
    {
        get
        {
            // Recovery interval, in the same units as the timestamps that RecoverLife subtracts.
            return CommonConfig.recoverInterval;
        }
    }

    public void AddUnLimitTime(int seconds, TrackGotSource trackSource)
    {
        if (GameManager.Instance.User == null)
            return;

        // Negative grants shorten the active countdown directly. The setter floors the result at
        // zero and nothing is cached.
        if (seconds < 0)
        {
            this.UnLimitEnergyRemainTime += seconds;
            return;
        }

        this._hasShowUnLimitEnergyTips = false;

        // 无限能量显示现在正在显示ui
        if (this.HasShowUnLimitEnergyTips)
        {
            // A first grant starts the countdown clock at now; a grant during an active countdown
            // only extends it.
            if (this.UnLimitEnergyRemainTime == 0)
            {
                this.UnLimitEnergyRemainTime = seconds;
                this.LastUnLimitEnergyTime = TimeUtil.GetUTCTimestamp(true);
            }
            else
            {
                this.UnLimitEnergyRemainTime += seconds;
            }
        }
        else//显示ui界面，玩家会问你是否要有限能量转到无限，将增加的时间记下来
        {
            // The grant is held in _cachedUnlimitedEnergyTime instead of starting the countdown,
            // and NeedShowUnLimitEnergyTips asks for the tips to be shown.
            this._hasShowUnLimitEnergyTips = true;
            this.NeedShowUnLimitEnergyTips = true;

            // With no countdown running, the cache restarts from this grant; otherwise grants
            // accumulate until UpdateUnlimitedEnergyTime applies them.
            if (this.UnLimitEnergyRemainTime == 0)
            {
                this._cachedUnlimitedEnergyTime = seconds;
            }
            else
            {
                this._cachedUnlimitedEnergyTime += seconds;
            }
        }
    }

    public void UpdateUnlimitedEnergyTime(TrackGotSource trackSource)
    {
        // The clock restarts at the moment of applying, so the time between the grant and this
        // call is not deducted from the cached seconds.
        this.LastUnLimitEnergyTime = TimeUtil.GetUTCTimestamp(true);
        this.UnLimitEnergyRemainTime += this._cachedUnlimitedEnergyTime;

        this._cachedUnlimitedEnergyTime = 0;
    }

}
