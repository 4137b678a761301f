using System;
using UnityEngine;

/// <summary>
/// Music and sound effects of the map and the levels.
/// </summary>
public class SoundManager : MonoBehaviour
{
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

    /// <summary>
    /// Creates the manager on its own object that survives scene loads, once.
    /// </summary>
    public static void InitInstance()
    {
        if (Instance != null)
            return;
        GameObject go = new GameObject("SoundManager");
        DontDestroyOnLoad(go);
        Instance = go.AddComponent<SoundManager>();
    }

    public void Combo(string comboName)
    {
        throw new NotImplementedException();
    }

    public void ElimElement(int matchCount)
    {
        throw new NotImplementedException();
    }

    public void ElimAntiqueBox(int hp)
    {
        throw new NotImplementedException();
    }

    public void ElimMiceBox(int hp)
    {
        throw new NotImplementedException();
    }

    public void StoneElim(int hp)
    {
        throw new NotImplementedException();
    }

    public void PlaySound(string soundName)
    {
        throw new NotImplementedException();
    }

    public void OnSceneSwitched(SceneType scene)
    {
        throw new NotImplementedException();
    }

    public void PlayCandelabraSound(CandelabraSoundType type)
    {
        throw new NotImplementedException();
    }

    public void PlayClockSound(ClockSoundType type)
    {
        throw new NotImplementedException();
    }

    public void PlayFireworkSound(FireworkSoundType type)
    {
        throw new NotImplementedException();
    }

    public void PlaySoundTelephone(TelephoneSoundType type, float delay = 0f)
    {
        throw new NotImplementedException();
    }

    public void PlayUmbrellaSound(UmbrellaSoundType type, float delay = 0f)
    {
        throw new NotImplementedException();
    }

    public void BalloonFlyAway()
    {
        throw new NotImplementedException();
    }

    public void BreakHoneyJar()
    {
        throw new NotImplementedException();
    }

    public void BreakPretzel()
    {
        throw new NotImplementedException();
    }

    public void BucketSprayOut()
    {
        throw new NotImplementedException();
    }

    public void ButtonOff()
    {
        throw new NotImplementedException();
    }

    public void CollectBubble()
    {
        throw new NotImplementedException();
    }

    public void CollectElement()
    {
        throw new NotImplementedException();
    }

    public void CreateColorBomb()
    {
        throw new NotImplementedException();
    }

    public void CreateCrossBomb()
    {
        throw new NotImplementedException();
    }

    public void CreateQuadBomb()
    {
        throw new NotImplementedException();
    }

    public void CreateSquareBomb()
    {
        throw new NotImplementedException();
    }

    public void CreateStripedBomb()
    {
        throw new NotImplementedException();
    }

    public void DyeRugTakeEffect()
    {
        throw new NotImplementedException();
    }

    public void ElimAddStep()
    {
        throw new NotImplementedException();
    }

    public void ElimBook()
    {
        throw new NotImplementedException();
    }

    public void ElimButton()
    {
        throw new NotImplementedException();
    }

    public void ElimCotton()
    {
        throw new NotImplementedException();
    }

    public void ElimJelly()
    {
        throw new NotImplementedException();
    }

    public void ElimMonster()
    {
        throw new NotImplementedException();
    }

    public void ElimTeaCup()
    {
        throw new NotImplementedException();
    }

    public void GainCoins()
    {
        throw new NotImplementedException();
    }

    public void GainLife()
    {
        throw new NotImplementedException();
    }

    public void GainStar()
    {
        throw new NotImplementedException();
    }

    public void Hammering()
    {
        throw new NotImplementedException();
    }

    public void JamJarEruption()
    {
        throw new NotImplementedException();
    }

    public void JamJarGrowUp()
    {
        throw new NotImplementedException();
    }

    public void MapLevelButtonOn()
    {
        throw new NotImplementedException();
    }

    public void MonsterDizzy()
    {
        throw new NotImplementedException();
    }

    public void MonsterEat()
    {
        throw new NotImplementedException();
    }

    public void MonsterFly()
    {
        throw new NotImplementedException();
    }

    public void MonsterRevive()
    {
        throw new NotImplementedException();
    }

    public void MoveHit()
    {
        throw new NotImplementedException();
    }

    public void MusicExit()
    {
        throw new NotImplementedException();
    }

    public void PlayLevelStartMelody()
    {
        throw new NotImplementedException();
    }

    public void PlayMapBGM()
    {
        throw new NotImplementedException();
    }

    public void PlayPurchaseCoins()
    {
        throw new NotImplementedException();
    }

    public void PlayPurchaseCoinsInLevel()
    {
        throw new NotImplementedException();
    }

    public void PlaySocialBGM()
    {
        throw new NotImplementedException();
    }

    public void PopcornBucketEruption()
    {
        throw new NotImplementedException();
    }

    public void PopcornBucketGrowUp()
    {
        throw new NotImplementedException();
    }

    public void QuadBombExplode()
    {
        throw new NotImplementedException();
    }

    public void QuadSquareBombExplode()
    {
        throw new NotImplementedException();
    }

    public void ResumeBGMusic()
    {
        throw new NotImplementedException();
    }

    public void SpendCoins()
    {
        throw new NotImplementedException();
    }

    public void SpendStar()
    {
        throw new NotImplementedException();
    }

    public void SprawJam()
    {
        throw new NotImplementedException();
    }

    public void SprawlCotton()
    {
        throw new NotImplementedException();
    }

    public void StopBGMusic()
    {
        throw new NotImplementedException();
    }

    public void UsePropColorBomb()
    {
        throw new NotImplementedException();
    }

    public void UsePropSpoon()
    {
        throw new NotImplementedException();
    }

}
