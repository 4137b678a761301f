/// <summary>
/// File keys; PropConf, numbered 0, is the only one.
/// </summary>
public enum PropConfEnumsFileEnum{
PropConf=0,
}
