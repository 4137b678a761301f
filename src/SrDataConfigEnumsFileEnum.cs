/// <summary>
/// A single value, SRIAP, pinned to 0.
/// </summary>
public enum SrDataConfigEnumsFileEnum{
SRIAP=0,
}
