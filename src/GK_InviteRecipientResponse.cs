/// <summary>
/// Result of a match invitation sent to a recipient.
/// </summary>
public enum GK_InviteRecipientResponse {
	Accepted,
	Declined,	
	Failed,				// Connection Attempt Failed
	Incompatible,
	UnableToConnect,	// Unable to connect to Recipient
	NoAnswer
};
