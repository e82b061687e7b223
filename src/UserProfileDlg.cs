/*
 * Fills and shows a profile dialog for one Gamer. The avatar comes from Resources for guests, or
 * from the player's picture URL through a coroutine. The stats go into labels found by child name
 * under the dialog. A progress object stays visible until an avatar texture is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserProfileDlg : MonoBehaviour {

	public GameObject mProfileDlg;
	private GameObject mAvatar;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void show(Gamer player)
	{
		player.dump();
		// A download still running for the player shown before must not replace this avatar.
		StopAllCoroutines();
		mAvatar = mProfileDlg.transform.FindChild("image").gameObject;
		// The progress indicator is turned on first and turned off only once a texture has been
		// assigned.
		mAvatar.transform.FindChild("progress").gameObject.SetActive(true);
		if(player.mIsGuest)
		{
			// For guests, mProfilePicUrl is a resource name under avatars, not a web address.
			Texture2D t = Resources.Load("avatars/" + player.mProfilePicUrl, typeof(Texture2D)) as Texture2D;
			GameObject body = mAvatar.transform.FindChild("body").gameObject;
			body.transform.FindChild("avatar").GetComponent<UITexture>().mainTexture = t;
			body.SetActive(true);
			mAvatar.transform.FindChild("progress").gameObject.SetActive(false);
		}
		else
		{
			// The body is not hidden here, so it keeps whatever it showed before until the
			// download sets the new texture.
			GameObject body = mAvatar.transform.FindChild("body").gameObject;
			GameObject progress = mAvatar.transform.FindChild("progress").gameObject;
			StartCoroutine(loadUserImgFromWeb(body, progress, player.mProfilePicUrl));
		}
		
		GameObject details = mProfileDlg.transform.FindChild("details").gameObject;
		GameObject uname = details.transform.FindChild("name").gameObject;
		uname.GetComponent<UILabel>().text = player.mName.ToUpper();
		
		GameObject chips = details.transform.FindChild("chips_value").gameObject;
		chips.GetComponent<UILabel>().text = player.getPlayerMoney().ToString();
		
		GameObject level = details.transform.FindChild("level_value").gameObject;
		level.GetComponent<UILabel>().text = player.mLevel.ToString();
		
		GameObject handswon = details.transform.FindChild("handswon_value").gameObject;
		handswon.GetComponent<UILabel>().text = player.mHandsWon.ToString();
		
		GameObject handsplayed = details.transform.FindChild("handsplayed_value").gameObject;
		handsplayed.GetComponent<UILabel>().text = player.mHandsPlayed.ToString();
		
		GameObject largestpot = details.transform.FindChild("largestpot_value").gameObject;
		largestpot.GetComponent<UILabel>().text = player.mLargestPotWon.ToString();
		
		GameObject highestchip = details.transform.FindChild("highestchip_value").gameObject;
		highestchip.GetComponent<UILabel>().text = player.mHighestChipLevel.ToString();
		
		mProfileDlg.SetActive(true);
	}
	
	/// <summary>
	/// Polls once per frame until the request completes. On error nothing changes, so the progress
	/// object stays visible and the body keeps its old state.
	/// </summary>
	private IEnumerator loadUserImgFromWeb(GameObject body, GameObject progress, string url)
	{
		var www = new WWW(url);
		while(!www.isDone)
		{
			yield return null;
			
		}
		
		if(www.isDone && www.error == null) 
		{
			// The 100 by 100 size is only a starting point; LoadImageIntoTexture replaces the
			// contents and resizes the texture to the downloaded image.
			Texture2D texture = new Texture2D(100, 100, TextureFormat.ARGB32, false);
			www.LoadImageIntoTexture(texture);
			body.transform.FindChild("avatar").GetComponent<UITexture>().mainTexture = texture;
			body.SetActive(true);
			progress.SetActive(false);
		}
	}
	
	
	public void hide()
	{
		mProfileDlg.SetActive(false);
	}
}
