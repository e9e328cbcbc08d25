public enum MP_MusicShuffleMode {
	/// <summary>
	/// Default means the device has not configured shuffle.
	/// </summary>
	Default, 	//This value is set if the device has not configured the shuffle mode.
	Off, 		//The shuffle mode is disabled; media items are played in their recorded order.
	Songs, 		//The music player shuffles the songs in its queue.
	Albums 		//The music player shuffles the albums in its queue.
} ;
