/*
 * Keeps a user's star balance in Base, a running total spent, a gift index, and a counter that
 * star spending raises and gift claims lower. AddStar and ReduceStar change the balance. For the
 * current user, they also mark data for sync and report to tracking and revenue services. GetGift
 * advances the gift index and deducts from the counter, and the setters notify UserStar only for
 * the current user.
 */
using System;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class StarInfo
{
    private UserModel _user;

    private int _base;
    private int _giftIndex;
    private int _reduceCount;
    private int _starSpent;

    public StarInfo(UserModel user)
    {
        this._user = user;
        // Reset writes fields directly, so construction raises no notifications.
        this.Reset();
    }

	public void DeserializeFromJson(MTJSONObject curJson)
    {
        // A missing base key sets the balance to 0 instead of keeping it. starSpent takes the
        // larger of the loaded and current values, so loading never lowers it: a local 50 and a
        // loaded 40 keep 50.
        this.Base = curJson.GetInt("base", 0);
        this._starSpent = Math.Max(curJson.GetInt("starSpent", 0), this._starSpent); 
        this.GiftIndex = curJson.GetInt("giftIndex", this.GiftIndex);
        this.ReduceCount = curJson.GetInt("reduceCount", this.ReduceCount);
    }

	public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        MTJSONObject curJson = MTJSONObject.CreateDict();

        curJson.Set("base", this._base);
        curJson.Set("starSpent", this._starSpent);
        curJson.Set("giftIndex", this._giftIndex);
        curJson.Set("reduceCount", this._reduceCount);

        return curJson;
    }

    public void Reset()
    {
        this._base = 0;
        this._giftIndex = 0;
        this._reduceCount = 0;
        this._starSpent = 0;
    }

    public int Star
    {
        get
        {
            return this.Base;
        }
    }

    public int ReduceCount
    {
        get
        {
            return this._reduceCount;
        }
        private set
        {
            this._reduceCount = value;

            if (this._user.CurrUser)
            {
                ModelBinder.OnPropChanged(ModelPropKey.UserStar.ToString(), null);
            }
        }
    }

    public int StarSpent
    {
        get
        {
            return this._starSpent;
        }
    }

    public int GiftIndex
    {
        get
        {
            return this._giftIndex;
        }

        set
        {
            this._giftIndex = value;

            if (this._user.CurrUser)
            {
                ModelBinder.OnPropChanged(ModelPropKey.UserStar.ToString(), null);
            }
        }
    }

    public void GetGift(int starCount)
    {
        this._giftIndex++;
        // The counter is not clamped and can go below zero.
        this.ReduceCount = this.ReduceCount - starCount;
        // The index was advanced first, so GiftIndex - 1 is the gift just claimed: a GiftIndex of
        // 2 becomes 3 and item 2 is looked up.
        GiftListItem gift = GiftListConfig.Current.GetItem(this.GiftIndex - 1);
        Tracker.Instance.Track("getQuestBox", new string[] { gift.index.ToString(), this.GiftIndex.ToString()});
    }

    public void AddStar(int num, TrackGotSource type)
    {
        this.Base += num;

        if (this._user.CurrUser)
        {
            GameManager.Instance.MarkUserDataSyncIsDirty();

            Tracker.Instance.TrackGotStar(num, type, this.Star);

            ScientificRevenueManager.NotifyIncrease("Stars", num, type);
        }
    }

    public void ReduceStar(int num, UseStarSourceType type)
    {
        // Both spending counters grow by the requested amount even when Base bottoms out at 0.
        // With Base 3 and num 5, Base becomes 0 and both counters rise by 5.
        this._reduceCount += num;
        this._starSpent += num;
        this.Base -= num;

        if (this._user.CurrUser)
        {
            GameManager.Instance.MarkUserDataSyncIsDirty();

            Tracker.Instance.TrackUseStar(num, type.ToString(), this.Star);

            ScientificRevenueManager.NotifyReduce("Stars", num, TrackGotSource.TaskUpdate);
        }

        // The sound plays for any user, not only the current one.
        SoundManager.Instance.SpendStar();
    }

    public int Base
    {
        get
        {
            return this._base;
        }
        set
        {
            // Negative results are stored as 0.
            this._base = Math.Max(value, 0);

            if (this._user.CurrUser)
            {
                ModelBinder.OnPropChanged(ModelPropKey.UserStar.ToString(), null);
            }
        }
    }
}
