// Stand-in for the ScientificRevenue plugin's ScientificRevenuePurchase (ScientificRevenuePlugin): the payment wall slot data.
namespace ScientificRevenuePlugin
{
    public class ScientificRevenuePurchase
    {
        public class PaymentWallSlot
        {
            public string sku;
            public int position;
            public string badge;
            public string originalPrice;
        }
    }
}
