/*
 * Carries a purchase result and its IAP item to a prompt box, plus an optional exit callback and
 * the argument to pass it.
 */
using QuabeRex.Purchase;
using UnityEngine;

public class PurchasePromptBoxInfo
{
	public delegate bool OnExitEvent(object parameter);
    
	public object parameter;
	public OnExitEvent exitEvent;

	public MTPurchaseResult type;
	public IAPItem item;

	/// <summary>
	/// Resolves the item from its id through IAPConfig, then hands off to the main constructor.
	/// </summary>
	public PurchasePromptBoxInfo(MTPurchaseResult type_, string iapId, OnExitEvent eEvent = null, object parameter_ = null)
		:this(type_,IAPConfig.Current.GetIAPItemByID(iapId),eEvent,parameter_)
	{
        
	}
	public PurchasePromptBoxInfo(MTPurchaseResult type_, IAPItem item_, OnExitEvent eEvent, object parameter_)
	{
        type = type_;
		item = item_;
		parameter = parameter_;
		exitEvent = eEvent;

	}
}
