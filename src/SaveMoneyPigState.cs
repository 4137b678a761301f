/// <summary>
/// Five values, state1 to state5, numbered 0 to 4 in order.
/// </summary>
public enum SaveMoneyPigState
{
    state1,
    state2,
    state3,
    state4,
    state5,
}
