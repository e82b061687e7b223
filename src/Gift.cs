/*
 * Pairs a gift's name and object with the seat tag of the player receiving it.
 */
using UnityEngine;

public class Gift {

	public string toSeatTag;
	public string giftName;
	public GameObject giftObj;

}
