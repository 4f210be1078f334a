/// <summary>
/// Match state.
/// </summary>
public enum GP_TBM_MatchStatus {
	/// <summary>
	/// Explicit values 0 to 4 keep each match status code fixed regardless of order.
	/// </summary>
	MATCH_STATUS_AUTO_MATCHING  = 0,
	MATCH_STATUS_ACTIVE         = 1,
	MATCH_STATUS_COMPLETE       = 2,
	MATCH_STATUS_EXPIRED		= 3,
	MATCH_STATUS_CANCELED       = 4
}

/// <summary>
/// User's status which indicates whether it's user's turn or not.
/// </summary>
public enum GP_TBM_MatchTurnStatus {
	MATCH_TURN_STATUS_INVITED    = 0,
	MATCH_TURN_STATUS_MY_TURN    = 1,
	MATCH_TURN_STATUS_THEIR_TURN = 2,
	MATCH_TURN_STATUS_COMPLETE   = 3 // Not in game's turn
}

/// <summary>
/// Filter for loading matches based on its sort order.
/// </summary>
public enum GP_TBM_MatchesSortOrder {		
	/// <summary>
	/// Explicit values 0 and 1 keep the sort codes fixed.
	/// </summary>
	SORT_ORDER_MOST_RECENT_FIRST   = 0,
	SORT_ORDER_SOCIAL_AGGREGATION  = 1
}
