/// <summary>
/// Image encoding to use when loading from the gallery: PNG or JPEG.
/// </summary>
public enum IOSGalleryLoadImageFormat {
	PNG,
	JPEG
};
