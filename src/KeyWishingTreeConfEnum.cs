/// <summary>
/// Three keys: MaxTaps 0, TreeVersion 1, TapsPerRibbon 2.
/// </summary>
public enum KeyWishingTreeConfEnum{
MaxTaps=0,
TreeVersion=1,
TapsPerRibbon=2,
}
