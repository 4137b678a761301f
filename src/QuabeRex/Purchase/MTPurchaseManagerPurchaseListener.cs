namespace QuabeRex.Purchase
{
	public interface MTPurchaseManagerPurchaseListener
	{
		void OnPurchaseStarted(string key);
		void OnPurchaseFinished(string key, MTPurchaseResult result);
	}
}
