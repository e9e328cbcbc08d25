public enum MP_MusicRepeatMode {
	/// <summary>
	/// Default means the device has not set a mode; it is distinct from None.
	/// </summary>
	Default, 	//This value is set if the device has not set the music player’s repeat mode. 
	None, 		//If the media item reaches the end of its playback time, playback moves to the beginning of the item and continues. 
	One, 		//The music player only repeats one of the items in the queue. 
	All 		//The music player repeats all the items in the queue.
} ;
