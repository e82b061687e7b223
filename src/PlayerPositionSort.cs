/*
 * Orders Photon players by their integer seat position custom property, highest seat first: seats
 * 3 and 1 compare with 3 before 1. The unboxing cast needs every player compared to have that
 * property stored as an int.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerPositionSort : IComparer< PhotonPlayer > 
{
	public int Compare( PhotonPlayer lhs, PhotonPlayer rhs )
	{
		int retLess = 0;
		
		int lhsSeatPos = (int) lhs.customProperties[ Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS ];
		int rhsSeatPos = (int) rhs.customProperties[ Constants.PHOTON_CUST_PROP_KEY_PLAYER_SEAT_POS ];
		
		if( lhsSeatPos < rhsSeatPos )
			retLess = 1;
		else if( lhsSeatPos  > rhsSeatPos ) 
			retLess = -1;
		else 
			retLess = 0;
		
		return retLess;
	}
}
