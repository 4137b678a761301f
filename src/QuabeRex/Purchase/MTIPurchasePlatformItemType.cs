namespace QuabeRex.Purchase
{
	public enum MTIPurchasePlatformItemType
	{
		Consumable = 0,
		NonConsumable = 1,
		Subscription = 2,
	}
}
