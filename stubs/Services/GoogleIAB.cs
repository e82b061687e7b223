// Stand-in for the Android billing and push plug-in (GoogleIAB): a plain MonoBehaviour on the root
// object "GoogleIAB". Nothing is ever paid: a purchase fails and isItemPurchased answers "false",
// unless a test itself calls answerPaidForTest(true). Push messages queued by the start (console
// `push JSON`) are raised as NotificationReceived at the next checkForNotifications().
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB : MonoBehaviour
{
	public static event Action IABsetupFailed;
	public static event Action IABsetupSuccess;
	public static event Action IAPFailed;
	public static event Action<string> IAPSuccess;
	public static event Action<string> ItemPurchaseResponse;
	public static event Action<string> NotificationReceived;

	static bool sAnswerPaid;
	static readonly Queue<string> sPushes = new Queue<string>();

	/// <summary>For tests only: makes purchases succeed and items count as bought.</summary>
	public static void answerPaidForTest(bool paid) { sAnswerPaid = paid; }

	/// <summary>A push message reaching the device; raised at the next checkForNotifications.</summary>
	public static void queuePush(string json)
	{
		lock (sPushes) sPushes.Enqueue(json);
		Engine.Print("[billing] push message queued");
	}

	public void queryInventory()
	{
		Engine.Print("[billing] query inventory");
	}

	public void purchaseItem(string key, string sku, bool consumable)
	{
		Engine.Print("[billing] purchase " + sku + ": " + (sAnswerPaid ? "paid" : "not paid"));
		if (sAnswerPaid) IAPSuccess?.Invoke(sku);
		else IAPFailed?.Invoke();
	}

	public void isItemPurchased(string key, string sku)
	{
		string answer = sAnswerPaid ? "true" : "false";
		Engine.Print("[billing] is " + sku + " purchased: " + answer);
		ItemPurchaseResponse?.Invoke(answer);
	}

	public void consumeItem(string key, string sku)
	{
		Engine.Print("[billing] consume " + sku);
	}

	public void setAppState(bool isActive)
	{
		Engine.Print("[billing] app state: " + (isActive ? "active" : "inactive"));
	}

	public void checkForNotifications()
	{
		List<string> pushes;
		lock (sPushes) { pushes = new List<string>(sPushes); sPushes.Clear(); }
		foreach (string json in pushes) NotificationReceived?.Invoke(json);
	}
}
