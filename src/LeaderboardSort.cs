/*
 * Orders gamers by getPlayerMoney, richest first: 500 against 200 returns -1, so 500 comes first;
 * equal amounts return 0.
 */
using System.Collections;
using System.Collections.Generic;

public class LeaderboardSort : IComparer< Gamer > 
{
	public int Compare( Gamer lhs, Gamer rhs )
	{
		int retLess = 0;
		
		long lhsPlayerMoney = lhs.getPlayerMoney();
		long rhsPlayerMoney = rhs.getPlayerMoney();
		
		if( lhsPlayerMoney < rhsPlayerMoney )
			retLess = 1;
		else if( lhsPlayerMoney  > rhsPlayerMoney ) 
			retLess = -1;
		else 
			retLess = 0;
		
		return retLess;
	}
}
