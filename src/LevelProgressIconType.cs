/// <summary>
/// Starts at Bear 1 and counts up to Vase2 10; zero is unnamed.
/// </summary>
public enum LevelProgressIconType{
Bear=1,
Compote,
Cup,
MusicBox,
Sofa,
Vase,
Compote2,
Cup2,
Sofa2,
Vase2,
}
