using UnityEngine;

/// <summary>
/// Cheat tool that checks the textures in memory and runs resource robots.
/// </summary>
public class ResourceCheckManager
{
    private static ResourceCheckManager _instance;
    public static ResourceCheckManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourceCheckManager();
            }
            return _instance;
        }
    }

    // The robots are CutsceneSim's modes, in its order: 1 NN, 2 SN, 3 NC, 4 SC.
    private static readonly string[] RobotArgs = { "NN", "SN", "NC", "SC" };

    private bool _checking;
    private int _maxTextures = -1;

    public int LastTextureCount { get; private set; }

    /// <summary>
    /// Turns the check on; param is the texture count above which a check reports an error
    /// (none when empty or not a number).
    /// </summary>
    public void Init(string param)
    {
        _checking = true;
        int max;
        _maxTextures = int.TryParse(param, out max) ? max : -1;
        CheckTextureInMemory();
    }

    public void RunRobot(int robotIndex)
    {
        if (robotIndex < 1 || robotIndex > RobotArgs.Length)
            robotIndex = 1;
        _checking = true;
        CutsceneSim.StartPlay(RobotArgs[robotIndex - 1]);
    }

    public void CheckTextureInMemory()
    {
        if (!_checking)
            return;
        LastTextureCount = Object.FindObjectsOfType<Texture>().Length;
        if (_maxTextures >= 0 && LastTextureCount > _maxTextures)
            MTDebug.LogError("[ResourceCheckManager] textures in memory: " + LastTextureCount + " > " + _maxTextures);
        else
            MTDebug.Log("[ResourceCheckManager] textures in memory: " + LastTextureCount);
    }
}
