// A constant describing the lifecycle of a match participant:
public enum GK_TurnBasedParticipantStatus {
	/// <summary>
	/// Order follows the native constants starting at 0.
	/// </summary>
	Unknown,				// GKTurnBasedParticipantStatusUnknown = 0
	Invited,				// GKTurnBasedParticipantStatusInvited
	Declined,				// GKTurnBasedParticipantStatusDeclined
	Matching,				// GKTurnBasedParticipantStatusMatching
	Active,					// GKTurnBasedParticipantStatusActive
	Done					// GKTurnBasedParticipantStatusDone
};
