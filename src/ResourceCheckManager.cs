using System;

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

    public void Init(string param)
    {
        throw new NotImplementedException();
    }

    public void RunRobot(int robotIndex)
    {
        throw new NotImplementedException();
    }

    public void CheckTextureInMemory()
    {
        throw new NotImplementedException();
    }
}
