/*
 * Loads a picture from a URL into this object's UITexture: the coroutine polls the WWW request
 * once per frame until it finishes, builds a texture only when there is no error, and disposes of
 * the request either way.
 */
using UnityEngine;
using System.Collections;

public class ImageDownloader : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void download(string url){
		StartCoroutine(downloadImage(url));	
	}

	IEnumerator downloadImage(string url){
		WWW www = new WWW (url);
		while(!www.isDone) {
			yield return null;
		}
		if(www.isDone && www.error == null) {
			Texture2D texture = new Texture2D(100, 100, TextureFormat.ARGB32, false);
			www.LoadImageIntoTexture(texture);
			gameObject.GetComponent<UITexture>().mainTexture = texture;
		}
		www.Dispose();
	}
}
