/// <summary>
/// Cartoon customers; AssetUtility loads "Level/CartoonCustomer/" + lower-cased name + "Prop".
/// </summary>
public enum MixedCustomerType
{
    None = 0,
    Cat = 1,
}
