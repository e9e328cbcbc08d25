// A constant describing an external player's connection to a match:
public enum GK_PlayerConnectionState {
	/// <summary>
	/// Unknown is first, so Connected has the value 1.
	/// </summary>
	Unknown,
	Connected,	// GKConnectionStateConnected  // valor 1
	Disconnected		// GKConnectionStateDisconnected
};
