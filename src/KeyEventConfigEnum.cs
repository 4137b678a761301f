/// <summary>
/// A single key, conditions, at value zero.
/// </summary>
public enum KeyEventConfigEnum{
conditions=0,
}
