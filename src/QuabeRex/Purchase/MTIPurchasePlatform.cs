/*
 * Defines the base purchase platform component: a subclass does the store work by overriding
 * PurchaseItem and the price queries, and reports outcomes through the protected Invoke helpers,
 * which raise the public delegates. MTPurchaseManager creates one from a prefab, subscribes to all
 * four delegates and then calls Init, so every callback routes back into the manager. The base
 * class buys nothing and returns the manager's default prices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRex.Purchase
{

	public class MTIPurchasePlatform:MonoBehaviour
	{

		public delegate void OnPurchaseStarted( string key );
		public delegate void OnPurchaseCancelled( string key );
		public delegate void OnPurchaseError( string key, string errorInfo );
		public delegate void OnPurchaseFinished( string key, Dictionary<string,string> extra );

		public OnPurchaseStarted onPurchaseStarted;
		public OnPurchaseCancelled onPurchaseCancelled;
		public OnPurchaseError onPurchaseError;
		public OnPurchaseFinished onPurchaseFinished;

    protected MTIPurchasePlatformInfo _info;

    public virtual void Init( MTIPurchasePlatformInfo info )
		{
			_info = info;
		}

		public virtual void PurchaseItem( string key )
		{

		}

		public virtual string PriceStringOfItem( string key )
		{
			return MTPurchaseManager.DEFAULT_PRICEOFITEM_STRING;
		}

    /// <summary>
    /// Returning false means no store price is known; the out values fall back to 0 cents and USD.
    /// </summary>
    public virtual bool PriceCentsAndCurrencyOfItem(string key, out int cents, out string currency)
    {
      cents = MTPurchaseManager.DEFAULT_PRICEOFITEM_CENT;
      currency = MTPurchaseManager.DEFAULT_PRICEOFITEM_CURRENCY;
      return false;
    }

    public virtual double PriceDoubleOfItem( string key )
		{
			return MTPurchaseManager.DEFAULT_PRICEOFITEM_DOUBLE;
		}

		protected void InvokeOnPurchaseStarted( string key )
		{
			// Each Invoke helper skips the call when nothing is subscribed, so raising an event
			// with no listener does nothing.
			if ( onPurchaseStarted != null )
			{
				onPurchaseStarted( key );
			}
		}

		protected void InvokeOnPurchaseCancelled( string key )
		{
			if ( onPurchaseCancelled != null )
			{
				onPurchaseCancelled( key );
			}
		}

		protected void InvokeOnPurchaseError( string key, string errorInfo )
		{
			if ( onPurchaseError != null )
			{
				onPurchaseError( key, errorInfo );
			}
		}

		protected void InvokeOnPurchaseFinished( string key, Dictionary<string,string> extra )
		{
			if ( onPurchaseFinished != null )
			{
				onPurchaseFinished( key, extra );
			}
		}
	}
}
