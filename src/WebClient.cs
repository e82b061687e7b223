/*
 * Sends GET and POST requests with Unity's WWW and reports each result to a requesting GameObject
 * through SendMessage, choosing the message by a request code. One persistent instance is kept
 * through myInstance. Every request ends in WaitForRequest, which waits for completion and then
 * dispatches on the code captured when the request began. WaitForRedirectRequest instead reads a
 * new server base URL from the response and posts again to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class WebClient : MonoBehaviour {

	/// <summary>
	/// Only one requestor and code are stored. Each call that takes a reqCode overwrites them, and
	/// WaitForRequest keeps them as they are when its request is sent.
	/// </summary>
	private int REQ_CODE;
	private GameObject mRequestor;	
	public static WebClient myInstance;
	
	public WebClient()
	{
		
		
	}
	
	void Awake()
	{
		// The first instance to wake is kept across scene loads; any later one is destroyed at the
		// end of the frame.
		if (myInstance == null)
		{
			 myInstance = this;
			 DontDestroyOnLoad(gameObject);
		} 
		else 
		{
			 Destroy(gameObject);
		}
	}
	
	
	void Start () {
		
		
	}
	
	private IEnumerator WaitForRedirectRequest(WWW www, string url, Dictionary<string,string> post)
	{
	    // Wait for download to complete
	    yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// The response body, with newlines removed, becomes the server base URL used for the
			// repost below.
			string redUrl = www.text;
			Constants.URL_TEENPATTI_SERVER = redUrl.Replace("\n", string.Empty);
			Constants.IS_URL_REDIRECTED = true;
			Debug.Log("www.text: " + redUrl);
			// This overload takes no code or requestor, so the reply is dispatched with whatever
			// REQ_CODE and mRequestor were stored last.
			POST(Constants.URL_TEENPATTI_SERVER+url, post);
			
		}
	   
	}
	
	public WWW GET(string url, int reqCode, GameObject requestor)
	{
		mRequestor = requestor;
		REQ_CODE = reqCode;
		WWW www = new WWW(url);
		StartCoroutine(WaitForRequest(www));
		return www;
	}
	
	public WWW POST(string url, Dictionary<string,string> post, int reqCode, GameObject requestor)
	{
		mRequestor = requestor;
		REQ_CODE = reqCode;

        // Both branches make the same call, so IS_URL_REDIRECTED does not change what is sent.
        if (Constants.IS_URL_REDIRECTED == false)
        {
		    return POST(url, post);
		}
        else
        {
            return POST(url, post);
        }
	}
	
	public WWW POST(string url, JSONObject post, int reqCode, GameObject requestor)
	{
		mRequestor = requestor;
		REQ_CODE = reqCode;

		return POST(url, post);
	}
	
	public WWW POST(string url, Dictionary<string,string> post)
	{
		WWWForm form = new WWWForm();
		// Each dictionary entry becomes one form field, and WWW with a form sends it as a POST.
		foreach(KeyValuePair<string, string> post_arg in post)
		{
            	form.AddField(post_arg.Key, post_arg.Value);
		}    
    
        Debug.Log(form.headers.ToStringFull());
		form.headers["Content-Type"] = "application/json";
		
		if(form.headers.ContainsKey("ACCEPT"))
		{
			form.headers["ACCEPT"] = "application/json";	
		}
		else
		{
			form.headers.Add("ACCEPT", "application/json");
		}
        Debug.Log(form.headers.ToStringFull());

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
		
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www));
		return www;
        
	}
	
	private WWW POST(string url, JSONObject post)
	{
		WWWForm form = new WWWForm();
    
        Debug.Log(form.headers.ToStringFull());
		form.headers["Content-Type"] = "application/json";
		
		if(form.headers.ContainsKey("ACCEPT"))
		{
			form.headers["ACCEPT"] = "application/json";	
		}
		else
		{
			form.headers.Add("ACCEPT", "application/json");
		}
        Debug.Log(form.headers.ToStringFull());

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
		
		// The JSON text is sent as UTF-8 bytes with a Content-Type of application/json, so this
		// request carries a JSON body rather than form fields.
		byte[] data = System.Text.Encoding.UTF8.GetBytes(post.print(false));
		WWW www = new WWW(url, data, headers);
		StartCoroutine(WaitForRequest(www));
		return www;
	}
	
	private IEnumerator WaitForRequest(WWW www)
	{
		// StartCoroutine runs this body up to the first yield before returning. These copies are
		// therefore taken inside the GET or POST call, and later calls that overwrite the fields
		// don't affect this request.
		int reqCode = REQ_CODE;
		GameObject requestor = mRequestor;
	    // Wait for download to complete
	    yield return www;
	    // A null error means success. On error, only the login and friends requests notify the
	    // requestor.
	    if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
			// Login, device registration, friends and leaderboard successes send the response text
			// to the requestor, while user and game-stat codes do nothing. DontRequireReceiver
			// means a requestor without the named method raises no error.
			switch(reqCode)
			{
				case Constants.WWW_REQ_LOGIN:
					Debug.Log("REQ_CODE: WWW_REQ_LOGIN");
					requestor.SendMessage(Constants.WWW_RESP_MSG_LOGIN, www.text, SendMessageOptions.DontRequireReceiver);
					break;
				case Constants.WWW_REQ_REG_DEVICE:
					requestor.SendMessage(Constants.WWW_RESP_MSG_DEV_REG, www.text, SendMessageOptions.DontRequireReceiver);
					break;
				case Constants.WWW_REQ_GET_FRIENDS:
					requestor.SendMessage(Constants.WWW_RESP_MSG_GET_FRIENDS_SUCCESS, www.text, SendMessageOptions.DontRequireReceiver);
					break;
				case Constants.WWW_REQ_GET_LEADERBOARD:
					requestor.SendMessage(Constants.WWW_RESP_MSG_GET_LEADERBOARD_SUCCESS, www.text, SendMessageOptions.DontRequireReceiver);
					break;
				case Constants.WWW_REQ_GET_USER:
					break;
				case Constants.WWW_REQ_UPDATE_GAME_STAT:
					break;
			}
		}
	    else
		{
			Debug.Log("WWW Error: " + www.error);
			switch(reqCode)
			{
				case Constants.WWW_REQ_LOGIN:
					Debug.Log("REQ_CODE: WWW_REQ_LOGIN");
					requestor.SendMessage(Constants.WWW_RESP_MSG_LOGIN_FAILURE, www.text, SendMessageOptions.DontRequireReceiver);
					break;
				case Constants.WWW_REQ_REG_DEVICE:
					break;
				case Constants.WWW_REQ_GET_USER:
					break;
				case Constants.WWW_REQ_GET_FRIENDS:
					requestor.SendMessage(Constants.WWW_RESP_MSG_GET_FRIENDS_FAILURE, www.text, SendMessageOptions.DontRequireReceiver);
					break;
			}
		}
	}
}
