/// <summary>
/// Four emoji kinds, Happy 0 to Surprise 3; default is Happy.
/// </summary>
public enum FloatEmojiType{
Happy,
Angry,
Sleeping,
Surprise,
}
