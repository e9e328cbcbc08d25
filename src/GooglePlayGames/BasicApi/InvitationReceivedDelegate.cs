namespace GooglePlayGames.BasicApi {
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate for handling invitation events.  This can occur during the course of the game
    /// due to invitations being opened or accepted, or due to real time rooms or matches
    /// beginning due to others accepting an invitation to play together.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, 
        bool shouldAutoAccept);
}
