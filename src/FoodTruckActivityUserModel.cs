/*
 * Stores the food truck event's progress: the current food count and its value before the last
 * addition. Both are zeroed on reset and written to the JSON next to the base fields.
 */
using QuabeRex.Utils;

public class FoodTruckActivityUserModel : ActivityUserModel
{
    public int foodCount;
    public int lastFoodCount;

    public void AddFood()
    {
        lastFoodCount = foodCount;
        // Capped at 15, so adding at 15 leaves 15 and sets lastFoodCount to 15.
        foodCount = System.Math.Min(15, foodCount + 1);
    }

    public override void Reset()
    {
        base.Reset();

        foodCount = 0;
        lastFoodCount = 0;
    }

    public override MTJSONObject SerializeToJson()
    {
        var json = base.SerializeToJson();

        json.Add("foodCount", foodCount);
        json.Add("lastFoodCount", lastFoodCount);

        return json;
    }

    public override void DeserializeFromJson(MTJSONObject data)
    {
        base.DeserializeFromJson(data);

        if (data != null)
        {
            foodCount = data.GetInt("foodCount");
            lastFoodCount = data.GetInt("lastFoodCount");
        }
        else
        {
            Reset();
        }
    }
}
