using UnityEngine;

/// <summary>
/// Holds the application's paths, read once on the main thread, for code that runs elsewhere.
/// </summary>
public class PathHolder
{
	public static readonly PathHolder Instance = new PathHolder();

	public string persistentDataPath { get; private set; }
	public string streamingAssetsPath { get; private set; }
	public string dataPath { get; private set; }

	public void Init()
	{
		persistentDataPath = Application.persistentDataPath;
		streamingAssetsPath = Application.streamingAssetsPath;
		dataPath = Application.dataPath;
	}
}
