/// <summary>
/// Forbidden is -1, so Allowable is zero and the default value.
/// </summary>
public enum CellReceiveMode
{
	Forbidden = -1,
	Allowable,
	Waiting
}
