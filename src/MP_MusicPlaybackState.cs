public enum MP_MusicPlaybackState {
	/// <summary>
	/// Values are ordinal; keep the order to match the native playback state.
	/// </summary>
	Stopped,  			//The music player is stopped.
	Playing,  			//The music player is playing.
	Paused, 			//The music player is paused.
	MPMInterrupted, 	//The music player is interrupted.
	SeekingForward, 	//The music player is seeking forward.
	SeekingBackward 	//The music player is seeking backward.
} ;
