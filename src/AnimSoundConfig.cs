/*
 * Plays a sound for a named animation. A lazily created singleton reads one named config from
 * GameConfig in Init and keeps the inner dictionary of that config's single top-level entry.
 * PlayAnimSound looks the animation up there and hands the entry's audioClipName to SoundManager,
 * so Init must run before the first PlayAnimSound call.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class AnimSoundConfig
{
    private static AnimSoundConfig _instance;
    static public AnimSoundConfig Instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new AnimSoundConfig();
            }
            return _instance;
        }
    }

	private Dictionary<string, MTJSONObject> _data;

    public void Init()
    {
		string key = MapCharactorConfEnumsFileEnum.AnimSoundConfig.ToString();

		Dictionary<string, MTJSONObject> dict = GameConfig.Instance.GetConfig(key).dict;
		if (dict != null)
        {
			// A count other than one is only logged; loading continues with whichever entry the
			// enumerator returns first.
			if (dict.Count != 1)
			{
				MTDebug.LogError("AnimSoundConfig::Init: Config should has only one object.");
			}

			var enumerator = dict.GetEnumerator();
			enumerator.MoveNext();

			_data = enumerator.Current.Value.dict;
		}
		else
		{
            MTDebug.LogError("AnimSoundConfig::Init: Config is null.");
        }
    }

	#region PlayAnimSound
	public void PlayAnimSound(string animName)
	{
        Debug.LogError("animName = " + animName);
        if (_data.ContainsKey(animName))
		{
			MTJSONObject jsonObject = _data[animName];
			string audioName = jsonObject.GetString("audioClipName");
			SoundManager.Instance.PlaySound(audioName);
        }
	}
	#endregion

}
