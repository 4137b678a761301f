/*
 * Runs one store purchase at a time on top of a platform component loaded from Resources.
 * PurchaseItem takes a lock, saves the pending key and source, and hands the key to the platform.
 * Every platform outcome ends in ResetPurchaseInfo, which broadcasts PurchaseFinished, informs the
 * listener, clears the lock and pending state and saves again. A finished purchase is first sent
 * to PurchaseBillingHelper and polled each frame for a server result. The pending key and source
 * survive restarts in an XXTEA-encrypted JSON file under persistentDataPath.
 */
using System.Collections;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.UI;
using MTXxtea;

namespace QuabeRex.Purchase
{
	public class MTPurchaseManager:MonoBehaviour
	{
		/// <summary>
		/// Event name raised through EventManager with the item key and its MTPurchaseResult
		/// whenever any purchase ends.
		/// </summary>
		public static string PurchaseFinished = "MTPURCHASEMANAGER_Purchase_Finished";
		public static string DEFAULT_PRICEOFITEM_STRING = string.Empty;
		public static double DEFAULT_PRICEOFITEM_DOUBLE = 0;
		public static string DEFAULT_PRICEOFITEM_CURRENCY = "USD";
    public static int DEFAULT_PRICEOFITEM_CENT = 0;
    public bool debugInfo = false;
		public string dataKey = "MTPurchaseManager";
		public string dataFile = "/mtpm.bin";
		public float waitServerCheckTimeLength = 5f;
		public string mtIPurchasePlatfomPath = "MTPurchaseManager/MTIPurchasePlatformItem";


		private string _currPurchaseKey = string.Empty;
		private string _currPurchaseSourceVia = string.Empty;
		private MTIPurchasePlatform _purchasePlatform;
		/// <summary>
		/// True from PurchaseItem until ResetPurchaseInfo runs for the same key; while set, further
		/// PurchaseItem calls are silently ignored. Held only in memory, so LoadData never restores
		/// it.
		/// </summary>
		private bool _lockPurchase;
		private MTPurchaseManagerPurchaseListener _currPurchaseListener;

		private static MTPurchaseManager _instance;

		public static MTPurchaseManager Instance
		{ 
			get
			{ 
				return _instance;
			} 
		}

		public void Init( MTIPurchasePlatformInfo purchasePlatformInfo )
		{

      // A second Init is ignored once a platform exists; if the prefab is missing, nothing is
      // loaded or created and a later Init can try again.
      if ( _purchasePlatform != null )
      {
        return;
      }
      purchasePlatformInfo.debugInfo = debugInfo;
			GameObject prefab = Resources.Load<GameObject>( mtIPurchasePlatfomPath );
			if ( prefab == null )
			{
				return;
			}
			LoadData();
			GameObject go = Instantiate( prefab );
			_purchasePlatform = go.GetComponent<MTIPurchasePlatform>();
			if ( _purchasePlatform != null )
			{
				_purchasePlatform.transform.SetParent( transform );
				// Handlers are attached before the platform's Init so any callback it raises
				// during Init already reaches the manager.
				_purchasePlatform.onPurchaseCancelled += OnPurchaseCancelled;
				_purchasePlatform.onPurchaseError += OnPurchaseError;
				_purchasePlatform.onPurchaseFinished += OnPurchaseFinished;
				_purchasePlatform.onPurchaseStarted += OnPurchaseStarted;
				_purchasePlatform.Init( purchasePlatformInfo );
			}
		}

		private void LoadData()
		{
			// A missing or empty file leaves the pending key and source unchanged; dataKey is the
			// key handed to the XXTEA decryption.
			byte[] source = FileUtil.SafeReadAllBytes( Application.persistentDataPath + dataFile );
			if ( source != null && source.Length > 0 )
			{
				string decrptStr = MTXXTea.DecryptToString( source, dataKey );
				MTJSONObject json = StringUtil.DeserializeFromStringToMTJson( decrptStr );
				_currPurchaseKey = json.GetString( "currPurchaseKey", string.Empty );
				_currPurchaseSourceVia = json.GetString( "currPurchaseSourceVia", string.Empty );
			}

		}

		private void SaveData()
		{
			MTJSONObject json = MTJSONObject.CreateDict();
			json.Set( "currPurchaseKey", _currPurchaseKey );
			json.Set( "currPurchaseSourceVia", _currPurchaseSourceVia );
			string json_str = json.ToString();
			byte[] enrtpBytes = MTXXTea.Encrypt( json_str, dataKey );
			FileUtil.SafeWriteAllBytes( Application.persistentDataPath + dataFile, enrtpBytes );
		}

		/// <summary>
		/// Only the pending purchase has a known source, so any other key, or any key after the
		/// purchase ended, yields an empty string.
		/// </summary>
		public string PurchaseSourceVia( string key )
		{
			if ( key == _currPurchaseKey )
			{
				return _currPurchaseSourceVia;
			}
			return string.Empty;
		}

		public void PurchaseItem( string key, string source, MTPurchaseManagerPurchaseListener listener )
		{

			if ( !_lockPurchase )
			{
				// The call is also dropped when no platform exists or the key is empty; a null key
				// throws. State is saved before the platform is called so the pending key and
				// source are on disk even if the app stops mid-purchase.
				if ( _purchasePlatform != null && key.Length > 0 )
				{
					_lockPurchase = true;
					_currPurchaseKey = key;
					_currPurchaseSourceVia = source;
					SaveData();
					_currPurchaseListener = listener;
					_purchasePlatform.PurchaseItem( _currPurchaseKey );
				}
			}
		}

		public string PriceStringOfItem( string key )
		{
			if ( _purchasePlatform != null && key.Length > 0 )
			{
				return _purchasePlatform.PriceStringOfItem( key );
			}
			return DEFAULT_PRICEOFITEM_STRING;
		}

    public bool PriceCentsAndCurrencyOfItem(string key, out int cents, out string currency)
    {
      if (_purchasePlatform != null && key.Length > 0)
      {
        return _purchasePlatform.PriceCentsAndCurrencyOfItem(key, out cents, out currency);
      }
      cents = DEFAULT_PRICEOFITEM_CENT;
      currency = DEFAULT_PRICEOFITEM_CURRENCY;
      return false;
    }


    public double PriceDoubleOfItem( string key )
		{
			if ( _purchasePlatform != null && key.Length > 0 )
			{
				return _purchasePlatform.PriceDoubleOfItem( key );
			}
			return DEFAULT_PRICEOFITEM_DOUBLE;
		}

		private void Awake()
		{   
			if ( Instance != null && Instance != this )
			{
				Destroy( gameObject );
				return;
			}

			_instance = this;
			DontDestroyOnLoad( gameObject );
		}

		IEnumerator WaitServerPurchaseCheck( string key )
		{
			float count = 0f;
			// if check fail, ignore wait
			PurchaseResult result = null;
			MTPurchaseResult purchaseRes = MTPurchaseResult.ServerError;
			while ( count< waitServerCheckTimeLength )
			{
				// Polls once per frame; the loop ends on the first result for this key, otherwise
				// it times out and the outcome stays ServerError.
				result = PurchaseBillingHelper.Instance.GetFristPurchaseResult( key, false );
				if ( result != null )
				{
					break;
				}
				else
				{
					// With timeScale at zero deltaTime does not advance, so unscaled time keeps
					// the timeout running while the game is paused; with a limit of 5 at 60 frames
					// per second that is about 300 polls.
					if ( Time.timeScale > 0f )
					{
						count = count + Time.deltaTime;
					}
					else
					{
						count = count + Time.unscaledDeltaTime;
					}
					yield return null;
				}
			}

			if ( result != null )
			{
				if ( result.code == 0 )
				{
					purchaseRes = MTPurchaseResult.Succ;
				}
				else
				{
					purchaseRes = MTPurchaseResult.Invalid;
				}
			}
			ResetPurchaseInfo( key, purchaseRes );
		}

		void ResetPurchaseInfo( string key, MTPurchaseResult result )
		{
			EventManager.ExecuteEvent<string,MTPurchaseResult>( PurchaseFinished, key, result );
			// The event goes out for every key, but the listener, lock and saved state are only
			// cleared when the key matches the pending purchase, so a stale key leaves the current
			// purchase locked.
			if ( key == _currPurchaseKey )
			{
				if ( _currPurchaseListener != null )
				{
					_currPurchaseListener.OnPurchaseFinished( _currPurchaseKey, result );
				}
				_currPurchaseListener = null;
				_lockPurchase = false;
				_currPurchaseKey = string.Empty;
				_currPurchaseSourceVia = string.Empty;
				SaveData();
			}

		}

    public void OnPurchaseStarted(string key)
    {
      if (_currPurchaseListener != null)
      {
        _currPurchaseListener.OnPurchaseStarted(key);
      }
    }

		public void OnPurchaseCancelled( string key )
		{
			ResetPurchaseInfo( key, MTPurchaseResult.Cancel );
		}

		public void OnPurchaseError( string key, string errorInfo )
		{
			ResetPurchaseInfo( key, MTPurchaseResult.Failed );
		}
    /**
     *  To all bad case return the succ we belive most case is succ,
     *  to reduce lost purchase for player!
     */
		public void OnPurchaseFinished( string key, Dictionary<string,string> extra )
		{
			var purchaseMananger = PurchaseBillingHelper.Instance;
			if ( purchaseMananger != null )
			{
				var item = purchaseMananger.CreatePurchaseBillingItem( key, extra );
				if ( item != null )
				{
					purchaseMananger.Check( item );
					StartCoroutine( WaitServerPurchaseCheck( key ) );
				}
				else
				{
					ResetPurchaseInfo( key, MTPurchaseResult.Succ );
				}
			}
			else
			{
				ResetPurchaseInfo( key, MTPurchaseResult.Succ );
			}
		}


	}

}
