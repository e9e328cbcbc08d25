// A constant that specifies the size of the photo you want:
public enum GK_PhotoSize {
	/// <summary>
	/// Small or normal player photo size.
	/// </summary>
	GKPhotoSizeSmall, 
	GKPhotoSizeNormal 
};
