using UnityEngine;

/// <summary>
/// Builds the network test scene "NWTest": the NWTest object with its PhotonView and the four
/// placeholders whose renderers show a joining player's picture.
/// </summary>
public static class NWTestScene {

	public static void build() {
		GameObject test = new GameObject("NWTest");
		test.AddComponent<PhotonView>().viewID = 1;
		NWTest nw = test.AddComponent<NWTest>();
		nw.mPlaceHolders = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			nw.mPlaceHolders[i] = new GameObject("PlaceHolder" + (i + 1));
			nw.mPlaceHolders[i].AddComponent<MeshRenderer>();
			nw.mPlaceHolders[i].transform.position = new Vector3(-300 + 200 * i, 0, 0);
		}
	}
}
