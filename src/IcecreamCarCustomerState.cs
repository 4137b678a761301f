/// <summary>
/// Exposes the customer Freeze state under a shorter name.
/// </summary>
public static class IcecreamCarCustomerState
{
    public const IcecreamCarCustomer.ECustomerState Freeze = IcecreamCarCustomer.ECustomerState.Freeze;
}
