/*
 * These are shared constants. There is a tick of 0.0333 seconds, about a thirtieth of a second,
 * for ColorPalette's coroutine, short-over-long screen ratios, link strings and the fallback
 * language.
 */
using UnityEngine;

public class Defined
{
	public const float INTERVAL30 = 0.0333f;
    public const float ASPECT_RATIO_16_10 = 0.625f;
    /// <summary>
    /// CameraBehaviour scales the orthographic size relative to this ratio.
    /// </summary>
    public const float ASPECT_RATIO_16_9 = 0.562f;
	public const string twitterIPhoneUrl = "twitter://";
	public const string facebookIPhoneUrl = "fb://";
    public const string twitterAppUrl = "twitter://user?screen_name=example_dev";
    public const string facebookAppUrl = "fb://profile/000000000000000";
    public const string twitterWebUrl = "https://twitter.com/example_dev";
    public const string facebookWebUrl = "https://www.facebook.com/example.page";
	public const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;
}
