/// <summary>
/// One table name and three keys: index, star and awards.
/// </summary>
public enum GiftListEnumsFileEnum{
GiftList=0,
}
public enum KeyGiftListEnum{
index=0,
star=1,
awards=2,
}
