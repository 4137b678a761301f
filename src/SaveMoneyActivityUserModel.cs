/*
 * Stores one player's progress in the save-money activity: the coins saved, the total before the
 * latest deposit, and whether the auto popup has already been shown. AddMoney updates the totals
 * and tracks every deposit. Reset and the JSON methods extend the base activity model with these
 * three fields.
 */
using QuabeRex.Utils;
using UnityEngine;

public class SaveMoneyActivityUserModel : ActivityUserModel
{
    public int money = 0;
    public int lastMoney = 0;
    public bool hasAutoPopup = false;

    /// <summary>
    /// The parameter has the same name as the field, so this.money is the stored total. For
    /// example, with money 1000 and an added 200, lastMoney becomes 1000 and money becomes 1200.
    /// Passing false keeps the old lastMoney.
    /// </summary>
    public void AddMoney(int money, bool updateLastMoney = true)
    {
        if(updateLastMoney)
        {
            lastMoney = this.money;
        }
        this.money += money;
        // track
        Tracker.Instance.TrackGotPiggyCoin(money, this.money);
    }

    public override void Reset()
    {
        base.Reset();
        money = 0;
        lastMoney = 0;
        hasAutoPopup = false;
    }

    public override MTJSONObject SerializeToJson()
    {
        MTJSONObject json = base.SerializeToJson();
        json.Add("money", money);
        json.Add("lastMoney", lastMoney);
        json.Add("hasAutoPopup", hasAutoPopup);
        return json;
    }

    public override void DeserializeFromJson(MTJSONObject data)
    {
        base.DeserializeFromJson(data);
        if (data != null)
        {
            // Missing keys default to 0 or false. Null data resets all fields, including the base
            // ones, through Reset.
            money = data.GetInt("money", 0);
            lastMoney = data.GetInt("lastMoney", 0);
            hasAutoPopup = data.GetBool("hasAutoPopup", false);
        }
        else
        {
            Reset();
        }
    }
}
