/*
 * Lazily created singleton that picks a language code and serves localized strings from two
 * configs. One is a shared key table that maps each text key to an index; the other is a list of
 * strings for the current language, read at that index. Construction only chooses the code, trying
 * the saved preference, then the mapped system language, then English. Init must then be called
 * before lookups return translations. Setting CurLangCode saves the code and reloads only the
 * language list, because the key table is kept after its first successful load.
 */
using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

public class LangConfig
{
	public const string LangCodeKey = "curLangCode";
	public const string DefaultLangCode = "en";
	/// <summary>
	/// code dictionary that support.
	/// </summary>
	private static readonly Dictionary<SystemLanguage, string> _langDict = new Dictionary<SystemLanguage, string> {
		{ SystemLanguage.English, DefaultLangCode },
		{ SystemLanguage.French, "fr" },
		{ SystemLanguage.Spanish, "es" },
		{ SystemLanguage.Japanese, "ja" },
		{ SystemLanguage.Korean, "ko" },
		{ SystemLanguage.Portuguese, "pt" },
		{ SystemLanguage.Russian, "ru" },
		{ SystemLanguage.German, "de" },
		{ SystemLanguage.Italian, "it" },
		{ SystemLanguage.Chinese, "zh" },
		{ SystemLanguage.ChineseSimplified, "zh" },
		{ SystemLanguage.ChineseTraditional, "zh" },
		{ SystemLanguage.Arabic, "ar" },
		{ SystemLanguage.Turkish, "tr" }
	};

	private static LangConfig _instance;

	/// <summary>
	/// Lists every distinct code that _langDict can produce, each once; the three Chinese variants
	/// all map to "zh".
	/// </summary>
	public static readonly string[] ActiveLang = new string[] {
		DefaultLangCode,
		"fr",
		"es",
		"ja",
		"ko",
		"pt",
		"ru",
		"de",
		"it",
		"zh",
		"ar",
		"tr",
	};

	String _curLangCode = String.Empty;
	/// <summary>
	/// Languages with their own app name in AppNameLocalization; CurrSpecialLocalizationActiveLang
	/// reduces any other code to English.
	/// </summary>
	private static readonly HashSet<string> _specialLocalizationActiveLang = new HashSet<string> {
        DefaultLangCode,
		"ja",
		"ko",
        "ar",
		"tr"
    };

	/// <summary>
	/// Maps each text key to an entry whose integer is the index into _langJsonData; it is loaded
	/// once and kept across language changes.
	/// </summary>
	Dictionary<string, MTJSONObject> _langKeys;
	List<MTJSONObject> _langJsonData;
	bool _isLoaded;

	//只用于编辑器
	bool _useEditorData = false;
	Dictionary<string, MTJSONObject> _editorLangJonsDict;

	private LangConfig()
	{
		InitLangCode();
	}

	public static LangConfig Current
	{
		get
		{
			if ( null == _instance )
			{
				_instance = new LangConfig();
			}
			return _instance;
		}
	}

	public string CurLangCode
	{
		get
		{
			return _curLangCode;
		}
		set
		{
			// Null, empty or unchanged codes are ignored, so reassigning the current code neither
			// saves nor reloads.
			if ( !String.IsNullOrEmpty( value ) && _curLangCode != value )
			{
				SetAndSaveLangCode( value );
				LoadAllLangJson();
			}
		}  
	}

	public bool IsArabic()
    {
        return CurLangCode == "ar";
    }

    public string CurrSpecialLocalizationActiveLang
    {
        get
        {
            // Example: "fr" is not in the set, so this returns "en"; "ko" returns "ko".
            if (_specialLocalizationActiveLang.Contains(_curLangCode))
                return _curLangCode;
            else
                return DefaultLangCode;
        }
    }

	public Dictionary<string, MTJSONObject> LangKeys
	{
		get
		{
			return _langKeys;
		}
	}

	public bool IsLoaded
	{
		get
		{
			return _isLoaded;
		}
	}

	public void Init()
	{
		LoadAllLangJson();
	}

	void InitLangCode()
	{
		string langCode = PlayerPrefsUtils<LangConfig>.Get<string>( LangCodeKey, null );
		if ( !String.IsNullOrEmpty( langCode ) )
		{
			// A stored code wins over the system language and is applied without saving, since it
			// is already persisted.
			SetAndSaveLangCode( langCode, false );
			return;
		}
		// Example: a German system language maps to "de", which is saved so that later starts take
		// the stored branch.
		if ( _langDict.TryGetValue( Application.systemLanguage, out langCode ) )
		{
			SetAndSaveLangCode( langCode );
			return;
		}
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            var language = string.Empty;
            if (language.Trim().StartsWith("zh", System.StringComparison.InvariantCulture))
            {
                SetAndSaveLangCode("zh");
                return;
            }
        }
        SetAndSaveLangCode(DefaultLangCode);
    }

	void SetAndSaveLangCode( string langCode, bool save = true )
	{
		_curLangCode = langCode;
		if ( save )
		{
			PlayerPrefsUtils<LangConfig>.Set( LangCodeKey, _curLangCode );
		}
	}

	void LoadAllLangJson()
	{
		// Cleared first so that if either config fails to load, GetDefaultLangByKey returns keys
		// instead of reading the previous language's list.
		_isLoaded = false;
		if ( null == _langKeys )
		{
			MTJSONObject keysJSON = LoadLangJson( "langConfKeys" );
			if ( keysJSON == null )
			{
				return;
			}
			_langKeys = keysJSON.dict;
		}
		// Example: with code "ja" the strings come from config "langConf_ja".
		string langJsonConfName = String.Format( "langConf_{0}", CurLangCode );
		var langDataJson = LoadLangJson( langJsonConfName );
		if ( langDataJson == null )
		{
			return;
		}
		_langJsonData = langDataJson.list;
		_isLoaded = true;
	}

	MTJSONObject LoadLangJson( string confName )
	{
		//先使用运行时数据
		var configDict = LoadEditorLangJson( confName );
		if ( configDict == null )
		{
			configDict = GameConfig.Instance.GetConfig( confName ).dict;
		}

		if ( configDict != null )
		{
			// The config root is expected to hold one wrapper entry; on any other count this only
			// logs, then returns whichever entry the enumerator yields first.
			if ( configDict.Count != 1 )
			{
				MTDebug.LogError( "LangConfig::LoadLangJson: Config should has only one object." );
			}
			//如果配置文件根目录不只有一个数据，则默认会取第一个，所以需要检测配置是否正确
			var enu = configDict.GetEnumerator();
			enu.MoveNext();
			return enu.Current.Value;
		}
		MTDebug.LogError( "LangConfig::LoadLangJson: Config is null." );
		return null;
	}

	#region 运营界面需要

	public string AppNameLocalization()
    {
        string activeLang = CurrSpecialLocalizationActiveLang;
        switch (activeLang)
        {
            case "ja": //日
                return "マッチングトン·マンション";
            case "ko": //韩
                return "행복의 저택";
            case "ar": //阿拉伯
                return "قصر ماتشينجتون";
            case "tr": //土
                return "Matchington Malikanesi";
            case DefaultLangCode: //英
            default:
                return "Matchington Mansion";
        }
    }
    /// <summary>
	/// Gets the name of the random user.
	/// </summary>
	/// <returns>The random user name.</returns>
	public string GetRandomUserName()
	{
		// Random.Range with ints excludes the upper bound, so with a count of 5 the keys run from
		// visit.generate.name.0 to .4; a missing key comes back unchanged.
		return GetLangByKey( string.Format( "visit.generate.name.{0}", UnityEngine.Random.Range( 0, CommonConfig.VisitingGeneratedRandomNameCount ) ) );
	}

	#endregion 运营界面需要

	/// <summary>
	/// Check the lang is there.
	/// </summary>
	/// <returns><c>true</c>, if lang by vey was hased, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	public bool HasLangByKey( string key )
	{
		if ( _langKeys.ContainsKey( key ) && _langKeys[ key ] != null )
		{
			return true;
		}
		return false;
	}

	public string GetLangByKey( string key, params object[] args )
	{
		return GetLangByKey( key, null, args );
	}

	public string GetLangByKey( string key, UserModel user, params object[] args )
	{
		// The shorter overload passes a null user; the looked-up and formatted text then goes
		// through GameConfig.FormateString.
		return GameConfig.FormateString( GetDefaultLangByKey( key, args ), user );
	}

	/// <summary>
	/// Gets the default lang by key.
	/// The fomate param should set in config name like: your score is <num2>
	/// Set a empty key to flag it is not worked, like: test<>
	/// </summary>
	/// <returns>The lang by key.</returns>
	/// <param name="key">Key.</param>
	public string GetDefaultLangByKey( string key, params object[] args )
	{
		// Returns the key itself when data is not loaded, or when the key is unknown or maps to
		// null; _isLoaded is tested first so a never-loaded _langKeys is not read.
		if ( !_isLoaded || !_langKeys.ContainsKey( key ) || _langKeys[ key ] == null )
		{
			return key;
		}
		// Example: if the key's entry holds 3, the text is the string at position 3 of the current
		// language list.
		int index = _langKeys[ key ].i;
		string lang = _langJsonData[ index ].s;

		// Formatting only when arguments are given keeps literal braces in argument-free texts
		// from being parsed as placeholders.
		if ( args.Length > 0 )
		{
			return string.Format( lang, args );
		}
		return lang;
	}

	/// <summary>
	/// Enables editor data and initializes.
	/// </summary>
	public void InitEditorData()
	{
		_useEditorData = true;
		Init();
	}

	Dictionary<string, MTJSONObject> LoadEditorLangJson( string confName )
	{
		return null;
	}
}
