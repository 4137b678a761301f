/*
 * Stores one player's Easter Day egg progress: how many eggs are placed, the count before the last
 * change, a time value, and a skin name for each of five slots. It saves itself as JSON, with the
 * skins joined by '|', and loads back from that format.
 */
using System;
using QuabeRex.Utils;
using UnityEngine;

public class EasterDayActivityUserModel : ActivityUserModel {

	public int eggsCount;
	public int lastEggsCount;
	public long lastPutEggsTime;
	/// <summary>
	/// Holds five slots, so at most five AddEgg calls can be made before ClearEggs or Reset.
	/// </summary>
	public string[] eggsSkin = new string[5];

	public void AddEgg(string skin)
	{
		// lastEggsCount keeps the count from before this change, so a view can tell old eggs from
		// the new one.
		lastEggsCount = eggsCount;
		eggsSkin [eggsCount] = skin;
		eggsCount++;
	}

	public void ClearEggs()
	{
		lastEggsCount = eggsCount;

		// Skins are kept, and slots are simply overwritten by later AddEgg calls.
		eggsCount = 0;
	}

	public override void Reset()
	{
		base.Reset ();

		eggsCount = 0;
		lastPutEggsTime = 0;
		lastEggsCount = 0;
		eggsSkin = new string[5];
	}

	public override MTJSONObject SerializeToJson()
	{
		var data = base.SerializeToJson ();

		data.Add ("eggsCount", eggsCount);
		data.Add ("lastEggsCount", lastEggsCount);
		data.Add ("lastPutEggTime", lastPutEggsTime);
		data.Add ("eggsSkin", string.Join("|", eggsSkin));

		return data;
	}

	public override void DeserializeFromJson(MTJSONObject data)
	{
		if (data != null) {
			base.DeserializeFromJson (data);

			eggsCount = data.GetInt ("eggsCount", 0);
			lastEggsCount = data.GetInt ("lastEggsCount", 0);
			lastPutEggsTime = data.GetLong ("lastPutEggTime", 0);
			// The default is five empty names joined, "||||", which splits back into five empty
			// strings. The array length follows the stored string.
			eggsSkin = data.GetString ("eggsSkin", string.Join ("|", new string[5])).Split ('|');
		} else {
			Reset ();
		}
	}
}
