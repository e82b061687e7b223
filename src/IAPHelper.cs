/*
 * Bridges Android in-app billing to the rest of the game through the GoogleIAB component found in
 * the scene. OnEnable subscribes private handlers to GoogleIAB's static events, and OnDisable
 * removes them. Start looks up the component and immediately asks whether the Android remove-ads
 * SKU is owned. The public request methods forward to the component only when it was found,
 * passing Constants.GOOGLE_BASE64 along with the SKU. Results never return from those calls; they
 * arrive through the event handlers, which log and relay them by SendMessage to other components
 * on this same GameObject.
 */
using UnityEngine;
using System;

public class IAPHelper : MonoBehaviour {

	public const string IOS_REMOVE_ADS_IAP_ID 	= "Remove_Ads";
	public static string ANDROID_REMOVE_ADS_IAP_ID 	= "remove.ads";

	bool IsInitialized = false;
	GoogleIAB mGoogleIAB;
	private string MSG_ON_IAP_SUCCESS 	= "onIAPSuccess";
	private string MSG_ON_IAP_FAILURE 	= "onIAPFailure";
	private string MSG_ON_AD_PURCHASED 	= "onAdPurchased";

	/// <summary>
	/// Each += here is matched by a -= in OnDisable, so a disabled helper stops receiving
	/// callbacks; skipping the removal would leave the static events holding this instance.
	/// </summary>
	void OnEnable(){
		GoogleIAB.IABsetupFailed 		+= onGoogleIABSetupFailedEvent;
		GoogleIAB.IABsetupSuccess 		+= onGoogleIABSetupSuccessEvent;
		GoogleIAB.IAPFailed 			+= onGoogleIAPFailedEvent;
		GoogleIAB.IAPSuccess 			+= onGoogleIAPSuccessEvent;
		GoogleIAB.ItemPurchaseResponse 	+= onItemPurchaseQueryResponseEvent;
	}
	
	void OnDisable(){
		GoogleIAB.IABsetupFailed 		-= onGoogleIABSetupFailedEvent;
		GoogleIAB.IABsetupSuccess 		-= onGoogleIABSetupSuccessEvent;
		GoogleIAB.IAPFailed 			-= onGoogleIAPFailedEvent;
		GoogleIAB.IAPSuccess 			-= onGoogleIAPSuccessEvent;
		GoogleIAB.ItemPurchaseResponse 	-= onItemPurchaseQueryResponseEvent;
	}

	void Start () {
		// Needs an active object named GoogleIAB in the scene when Start runs; every request
		// method below then checks mGoogleIAB for null before using it.
		mGoogleIAB = GameObject.Find("GoogleIAB").GetComponent<GoogleIAB>();

		// The ownership check runs once at startup and returns nothing; whatever comes back
		// arrives only through the subscribed events.
		isItemPurchased(ANDROID_REMOVE_ADS_IAP_ID);
	}
	
	void Update () {
	
	}

#region Android IAP

	public void queryInventory(){
		if (mGoogleIAB!=null){
			mGoogleIAB.queryInventory();
		}
	}

	/// <summary>
	/// Any exception from the forwarded purchase call is caught here and not rethrown.
	/// </summary>
	public bool purchaseItem(string itemID, bool isConsumable){
		bool success = false;
		try{
			if (mGoogleIAB!=null){
				mGoogleIAB.purchaseItem(Constants.GOOGLE_BASE64, itemID, isConsumable);
			}
		}catch( Exception){
			success = false;
		}
		return success;
	}

	public void isItemPurchased(string sku){
		if (mGoogleIAB!=null){
			mGoogleIAB.isItemPurchased(Constants.GOOGLE_BASE64, sku);
		}else{
			Debug.Log("GOOGLE IAB NULL");
		}
	}

	public void consumeItem(string sku){
		if (mGoogleIAB!=null){
			mGoogleIAB.consumeItem(Constants.GOOGLE_BASE64, sku);
		}else{
			Debug.Log("GOOGLE IAB NULL");
		}
	}

#endregion Android IAP

#region Cross Platform Callbacks - SendMessage

	private void onGoogleIABSetupFailedEvent()
	{
	    Debug.Log( "onGoogleIABSetupFailed" );
	}

	private void onGoogleIABSetupSuccessEvent()
	{
		Debug.Log( "onGoogleIABSetupSuccess" );
	}

	private void onGoogleIAPFailedEvent()
	{
		Debug.Log( "onGoogleIAPFailed" );
		// SendMessage reaches only components on this GameObject, and a receiving method must be
		// named exactly as the message string; DontRequireReceiver keeps a missing receiver from
		// raising an error.
		gameObject.SendMessage(MSG_ON_IAP_FAILURE, SendMessageOptions.DontRequireReceiver);
	}

	private void onGoogleIAPSuccessEvent(string msg){
		Debug.Log( "onGoogleIAPSuccess" );
		gameObject.SendMessage(MSG_ON_IAP_SUCCESS, msg, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The query reply text is passed on unchanged as the onAdPurchased argument.
	/// </summary>
	private void onItemPurchaseQueryResponseEvent(string msg){
		Debug.Log( "onItemPurchaseQueryResponseEvent: " + msg );
		gameObject.SendMessage(MSG_ON_AD_PURCHASED, msg, SendMessageOptions.DontRequireReceiver);
	}

#endregion Cross Platform Callbacks - SendMessage

#region IOS Remove Adds

	public void onRestorePurchases(){
	}
	
#endregion IOS Remove Adds

}
