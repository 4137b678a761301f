/*
 * Holds string names for purchase billing events; each value is the class name, a dot and the
 * constant's own name.
 */
namespace QuabeRex
{
	public static class MTPurchaseBillingHelper
	{
		public const string PurchaseBillingItem_AddEvent = "MTPurchaseBillingHelper.PurchaseBillingItem_AddEvent";
		public const string PurchaseBillingItem_CheckStartEvent = "MTPurchaseBillingHelper.PurchaseBillingItem_CheckStartEvent";
		public const string PurchaseBillingItem_CheckEndEvent = "MTPurchaseBillingHelper.PurchaseBillingItem_CheckEndEvent";
		public const string PurchaseResultEvent = "MTPurchaseBillingHelper.PurchaseResultEvent";
	}
}
