/*
 * Orders gamers by mOnlineStatus, highest first: statuses 1 and 0 compare with 1 before 0; equal
 * statuses return 0.
 */
using System.Collections;
using System.Collections.Generic;

public class InviteFrndSort : IComparer< Gamer > 
{
	public int Compare( Gamer lhs, Gamer rhs )
	{
		int retLess = 0;
		
		int onlineStatusLHS = lhs.mOnlineStatus;
		int onlineStatusRHS = rhs.mOnlineStatus;
		
		if( onlineStatusLHS < onlineStatusRHS )
			retLess = 1;
		else if( onlineStatusLHS  > onlineStatusRHS ) 
			retLess = -1;
		else 
			retLess = 0;
		
		return retLess;
	}
}
