/*
 * Loads banned words per language from the SwearWords config and checks names against them.
 * English words go into their own set so that SwearWordsFilter_beta can require word boundaries
 * for them. Words in the other listed languages are matched as plain substrings. On a match the
 * filters return the localized replacement text instead of the input; that text is read once, when
 * the singleton is first created.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;

public class SwearWordsConfig
{
    /// <summary>
    /// Column keys read from each config entry; "EN" is routed to the English set.
    /// </summary>
    public static string[] activeLang = { "DE", "EN", "ES", "IT", "JP", "KR", "PT", "RU" };
    private static SwearWordsConfig _instance;
    private HashSet<string> SwearSet = new HashSet<string>();
    private HashSet<string> SwearENSet = new HashSet<string>();
    private string NameFilter_Replace;
    private SwearWordsConfig()
    {
        NameFilter_Replace = LangConfig.Current.GetLangByKey("NameFilter_Replace");
    }
    public static SwearWordsConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SwearWordsConfig();
            }
            return _instance;
        }
    }

    public void Init()
    {
        var fileName = SwearWordsConfigEnumsFileEnum.SwearWords.ToString();

        Dictionary<string, MTJSONObject> json = null;
        if (json == null)
        {
            json = Singleton<GameConfig>.Instance.GetConfig(fileName).dict;
        }
        if (json != null)
        {
            var rootEnumerator = json.GetEnumerator();
            rootEnumerator.MoveNext();
            var conf = rootEnumerator.Current.Value.dict;
            // Each entry may hold one word per language; empty columns are skipped and duplicates
            // collapse in the sets.
            foreach (var key in conf.Keys)
            {
                var jObj = conf[key];
                for (int i = activeLang.Length - 1; i >= 0; --i)
                {
                    string lang = activeLang[i];
                    string word = jObj.GetString(lang, string.Empty);
                    if (!string.IsNullOrEmpty(word))
                    {
                        if (lang == "EN")
                        {
                            SwearENSet.Add(word);
                        }
                        else
                        {
                            SwearSet.Add(word);
                        }
                    }
                }
            }
        }
        else
        {
            MTDebug.LogError("SwearWordsConfig:Init: Config is null.");
        }
    }

    public string SwearWordsFilter_beta(string _word)
    {
        // Null and empty input are returned unchanged.
        if (_word == null || _word == string.Empty)
        {
            return _word;
        }
        //英文
        var _wordlow = _word.ToLower();
        // Matching runs on the lowercased input, so only lowercase entries in the sets can match.
        foreach (var w in SwearENSet)
        {
            // The cheap Contains check runs first, and a regex for the boundary test is built only
            // when it passes.
            if (_wordlow.Contains(w))
            {
                // The word must sit at a string edge or next to a character outside a-z. For the
                // word "cat", "my cat!" matches but "concat" does not; digits count as boundaries,
                // so "cat1" matches.
                var patton = string.Format("(^|[^a-z]){0}([^a-z]|$)", Regex.Escape(w));
                Regex reg = new Regex(patton);
                if (reg.IsMatch(_wordlow))
                {
                    // Any hit replaces the whole input rather than masking the word.
                    return NameFilter_Replace;
                }
            }
        }
        //其他
        foreach (var w in SwearSet)
        {
            if (_wordlow.Contains(w))
            {
                return NameFilter_Replace;
            }
        }

        return _word;
    }
    /// <summary>
    /// Same as the beta filter, except that English words also match as plain substrings, so
    /// "concat" is caught by "cat".
    /// </summary>
    public string SwearWordsFilter(string _word)
    {
        if (_word == null || _word == string.Empty)
        {
            return _word;
        }
        //英文
        var _wordlow = _word.ToLower();
        foreach (var w in SwearENSet)
        {
            if (_wordlow.Contains(w))
            {
                return NameFilter_Replace;
            }
        }
        //其他
        foreach (var w in SwearSet)
        {
            if (_wordlow.Contains(w))
            {
                return NameFilter_Replace;
            }
        }

        return _word;
    }
}
