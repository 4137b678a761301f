/*
 * Carries a border's hp and steadiness, read from and written to JSON; when absent they default to
 * steady and 0 hp.
 */
using System;
using QuabeRex.Utils;

[Serializable]
public class BorderConfig
{
	public int hp;
	public bool isSteady = true;

	public BorderConfig()
	{
	}

	public void Deserialize (MTJSONObject json)
	{
		this.isSteady = json.GetBool ("isSteady", true);
		this.hp = json.GetInt ("hp", 0);
	}

	public void Serialize (MTJSONObject json)
	{
		json.Set ("isSteady", isSteady);
		json.Set ("hp", hp);
	}
}
