/// <summary>
/// Chooses reliable or unreliable delivery when sending match data.
/// </summary>
public enum GK_MatchSendDataMode {
	RELIABLE,
	UNRELIABLE
};
