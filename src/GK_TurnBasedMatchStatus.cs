// A constant describing the lifecycle of a turn-based match:
public enum GK_TurnBasedMatchStatus {
	/// <summary>
	/// Unknown is first, so Open has the value 1.
	/// </summary>
	Unknown,
	Open,						// GKMatchStatusOpen
	Ended,						// GKMatchStatusEnded
	Matching					// GKMatchStatusMatching
};
