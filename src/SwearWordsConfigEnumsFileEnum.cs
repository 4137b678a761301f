/// <summary>
/// A single value, SwearWords, pinned to 0.
/// </summary>
public enum SwearWordsConfigEnumsFileEnum{
SwearWords=0,
}
