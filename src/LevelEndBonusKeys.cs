/// <summary>
/// Two table names with their keys, plus eight BirdType values numbered 0 to 7.
/// </summary>
public enum LevelEndBonusEnumsFileEnum{
LevelEndBonus=0,
BirdsWeights=1,
}
public enum KeyLevelEndBonusEnum{
Reward=0,
Cutscene=1,
}
public enum BirdType{
GraySparrow=0,
BlueSparrow=1,
YellowSparrow=2,
BlackMagpie=3,
WhiteHomer=4,
Flamingo=5,
Peacock=6,
BaldEagle=7,
}
public enum KeyBirdsWeightsEnum{
BirdsName=0,
Weights=1,
}
