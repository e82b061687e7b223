// Stand-in for the ad service helper: a plain MonoBehaviour on the root object "AdHelper" that
// shows no ads and prints each request.
using UnityEngine;

public class AdHelper : MonoBehaviour
{
	public void initAds(bool isTesting)
	{
		Engine.Print("[ads] init ads (testing: " + isTesting + "): banner shown");
	}

	public void setCallback(bool isEnabled)
	{
		Engine.Print("[ads] callback " + (isEnabled ? "on" : "off"));
	}

	public void hideAds()
	{
		Engine.Print("[ads] ads hidden");
	}
}
