/*
 * Plays background music on a looping AudioSource and one-shot effects on a second AudioSource;
 * both are added to this object in Awake. Clips are loaded from Resources under Sound/ by name,
 * and many names are a fixed prefix plus a number or an enum value. Music checks the user's music
 * setting and effects check the sound setting. A binding on the user's music property stops or
 * resumes the music when that setting changes. InitInstance must be called once to create the
 * single manager, which then persists across scenes.
 */
using QuabeRex;
using UnityEngine;

/// <summary>
/// Music and sound effects of the map and the levels.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Enum values become part of the clip name. For example, Candelabra plus LitThirdCandle loads
    /// Sound/CandelabraLitThirdCandle, so renaming a value also means renaming its clip.
    /// </summary>
    public enum CandelabraSoundType
    {
        LitFirstOrSecondCandle,
        LitThirdCandle,
    }

    public enum ClockSoundType
    {
        Match,
    }

    public enum FireworkSoundType
    {
        Explore1,
        Explore2,
        Explore3,
    }

    public enum TelephoneSoundType
    {
        Ring,
        Clear,
    }

    public enum UmbrellaSoundType
    {
        Match,
        Celected,
        Explosion,
    }

    public static SoundManager Instance { get; private set; }

    // Music loops on its own source; effects play once each on the other. Clips are loaded by name.
    private const string ClipFolder = "Sound/";
    private AudioSource _music;
    private AudioSource _effects;

    // Music and sound follow the current user's settings; both are on before a user exists.
    private static bool MusicEnabled
    {
        get { return GameManager.Instance.User == null || GameManager.Instance.User.MusicEnabled; }
    }

    private static bool SoundEnabled
    {
        get { return GameManager.Instance.User == null || GameManager.Instance.User.SoundEnabled; }
    }

    void Awake()
    {
        _music = gameObject.AddComponent<AudioSource>();
        _music.loop = true;
        _effects = gameObject.AddComponent<AudioSource>();
        // Paired with the unbind in OnDestroy, so the handler is not left bound once the object is
        // gone.
        ModelBinder.BindProp(ModelPropKey.UserMusic.ToString(), OnMusicEnabledChanged);
    }

    void OnDestroy()
    {
        ModelBinder.UnbindProp(ModelPropKey.UserMusic.ToString(), OnMusicEnabledChanged);
    }

    // Music switched off stops the current music; switched on, it plays again.
    private void OnMusicEnabledChanged(object enabled)
    {
        // The value arrives as an object and must be a boxed bool.
        if ((bool)enabled)
            ResumeBGMusic();
        else
            _music.Stop();
    }

    // The music already playing goes on; another one replaces it, and plays if music is on.
    private void PlayMusic(string musicName)
    {
        AudioClip clip = Resources.Load<AudioClip>(ClipFolder + musicName);
        // A matching clip that has stopped falls through and is restarted. If no clip has that
        // name, Load gives null, and the music stops and stays silent because ResumeBGMusic needs
        // a clip.
        if (_music.clip == clip && _music.isPlaying)
            return;
        _music.Stop();
        _music.clip = clip;
        ResumeBGMusic();
    }

    /// <summary>
    /// Creates the manager on its own object that survives scene loads, once.
    /// </summary>
    public static void InitInstance()
    {
        // Instance is set only here, not in Awake, so a SoundManager added any other way leaves
        // Instance unset.
        if (Instance != null)
            return;
        GameObject go = new GameObject("SoundManager");
        DontDestroyOnLoad(go);
        Instance = go.AddComponent<SoundManager>();
    }

    public void Combo(string comboName)
    {
        PlaySound(comboName);
    }

    public void ElimElement(int matchCount)
    {
        // The count is appended to the name, e.g. 4 loads Sound/ElimElement4.
        PlaySound("ElimElement" + matchCount);
    }

    public void ElimAntiqueBox(int hp)
    {
        // Same scheme with hp, e.g. 2 loads ElimAntiqueBox2; ElimMiceBox and StoneElim follow it
        // too.
        PlaySound("ElimAntiqueBox" + hp);
    }

    public void ElimMiceBox(int hp)
    {
        PlaySound("ElimMiceBox" + hp);
    }

    public void StoneElim(int hp)
    {
        PlaySound("StoneElim" + hp);
    }

    /// <summary>
    /// Plays the effect once, over any other, while sound is on.
    /// </summary>
    public void PlaySound(string soundName)
    {
        // Effects check only SoundEnabled, never the music setting. A null or empty name plays
        // nothing.
        if (string.IsNullOrEmpty(soundName) || !SoundEnabled)
            return;
        _effects.PlayOneShot(Resources.Load<AudioClip>(ClipFolder + soundName));
    }

    /// <summary>
    /// The map plays its music on arrival; a level starts its own melody from the loading scene.
    /// </summary>
    public void OnSceneSwitched(SceneType scene)
    {
        // Other scene types leave the current music as it is.
        if (scene == SceneType.MapScene)
            PlayMapBGM();
    }

    public void PlayCandelabraSound(CandelabraSoundType type)
    {
        PlaySound("Candelabra" + type);
    }

    public void PlayClockSound(ClockSoundType type)
    {
        PlaySound("Clock" + type);
    }

    public void PlayFireworkSound(FireworkSoundType type)
    {
        PlaySound("Firework" + type);
    }

    public void PlaySoundTelephone(TelephoneSoundType type, float delay = 0f)
    {
        PlaySound("Telephone" + type);
    }

    public void PlayUmbrellaSound(UmbrellaSoundType type, float delay = 0f)
    {
        PlaySound("Umbrella" + type);
    }

    public void BalloonFlyAway()
    {
        PlaySound("BalloonFlyAway");
    }

    public void BreakHoneyJar()
    {
        PlaySound("BreakHoneyJar");
    }

    public void BreakPretzel()
    {
        PlaySound("BreakPretzel");
    }

    public void BucketSprayOut()
    {
        PlaySound("BucketSprayOut");
    }

    public void ButtonOff()
    {
        PlaySound("ButtonOff");
    }

    public void CollectBubble()
    {
        PlaySound("CollectBubble");
    }

    public void CollectElement()
    {
        PlaySound("CollectElement");
    }

    public void CreateColorBomb()
    {
        PlaySound("CreateColorBomb");
    }

    public void CreateCrossBomb()
    {
        PlaySound("CreateCrossBomb");
    }

    public void CreateQuadBomb()
    {
        PlaySound("CreateQuadBomb");
    }

    public void CreateSquareBomb()
    {
        PlaySound("CreateSquareBomb");
    }

    public void CreateStripedBomb()
    {
        PlaySound("CreateStripedBomb");
    }

    public void DyeRugTakeEffect()
    {
        PlaySound("DyeRugTakeEffect");
    }

    public void ElimAddStep()
    {
        PlaySound("ElimAddStep");
    }

    public void ElimBook()
    {
        PlaySound("ElimBook");
    }

    public void ElimButton()
    {
        PlaySound("ElimButton");
    }

    public void ElimCotton()
    {
        PlaySound("ElimCotton");
    }

    public void ElimJelly()
    {
        PlaySound("ElimJelly");
    }

    public void ElimMonster()
    {
        PlaySound("ElimMonster");
    }

    public void ElimTeaCup()
    {
        PlaySound("ElimTeaCup");
    }

    public void GainCoins()
    {
        PlaySound("GainCoins");
    }

    public void GainLife()
    {
        PlaySound("GainLife");
    }

    public void GainStar()
    {
        PlaySound("GainStar");
    }

    public void Hammering()
    {
        PlaySound("Hammering");
    }

    public void JamJarEruption()
    {
        PlaySound("JamJarEruption");
    }

    public void JamJarGrowUp()
    {
        PlaySound("JamJarGrowUp");
    }

    public void MapLevelButtonOn()
    {
        PlaySound("MapLevelButtonOn");
    }

    public void MonsterDizzy()
    {
        PlaySound("MonsterDizzy");
    }

    public void MonsterEat()
    {
        PlaySound("MonsterEat");
    }

    public void MonsterFly()
    {
        PlaySound("MonsterFly");
    }

    public void MonsterRevive()
    {
        PlaySound("MonsterRevive");
    }

    public void MoveHit()
    {
        PlaySound("MoveHit");
    }

    public void MusicExit()
    {
        // Also clears the clip, so ResumeBGMusic does nothing until PlayMusic sets a new one;
        // StopBGMusic keeps the clip.
        _music.Stop();
        _music.clip = null;
    }

    public void PlayLevelStartMelody()
    {
        // Goes through PlayMusic on the looping source, so it replaces whatever music is playing.
        PlayMusic("LevelStartMelody");
    }

    public void PlayMapBGM()
    {
        PlayMusic("MapBGM");
    }

    public void PlayPurchaseCoins()
    {
        PlaySound("PlayPurchaseCoins");
    }

    public void PlayPurchaseCoinsInLevel()
    {
        PlaySound("PlayPurchaseCoinsInLevel");
    }

    public void PlaySocialBGM()
    {
        PlayMusic("SocialBGM");
    }

    public void PopcornBucketEruption()
    {
        PlaySound("PopcornBucketEruption");
    }

    public void PopcornBucketGrowUp()
    {
        PlaySound("PopcornBucketGrowUp");
    }

    public void QuadBombExplode()
    {
        PlaySound("QuadBombExplode");
    }

    public void QuadSquareBombExplode()
    {
        PlaySound("QuadSquareBombExplode");
    }

    public void ResumeBGMusic()
    {
        // Plays only when there is a clip, music is on and nothing is already playing. After a
        // Stop, Play starts the clip from the beginning.
        if (_music.clip != null && MusicEnabled && !_music.isPlaying)
            _music.Play();
    }

    public void SpendCoins()
    {
        PlaySound("SpendCoins");
    }

    public void SpendStar()
    {
        PlaySound("SpendStar");
    }

    public void SprawJam()
    {
        PlaySound("SprawJam");
    }

    public void SprawlCotton()
    {
        PlaySound("SprawlCotton");
    }

    public void StopBGMusic()
    {
        // The clip stays, so ResumeBGMusic can start it again.
        _music.Stop();
    }

    public void UsePropColorBomb()
    {
        PlaySound("UsePropColorBomb");
    }

    public void UsePropSpoon()
    {
        PlaySound("UsePropSpoon");
    }

}
