/// <summary>
/// One table name and three mail keys numbered 0 to 2.
/// </summary>
public enum LocalMailsEnumsFileEnum{
localMails=0,
}
public enum KeylocalMailsEnum{
Content=0,
Attachment=1,
Photo=2,
}
