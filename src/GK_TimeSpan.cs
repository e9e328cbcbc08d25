// A constant describing the time span for returned scores:
public enum GK_TimeSpan {
	/// <summary>
	/// Score window: today, week or all time.
	/// </summary>
	TODAY,
	WEEK,
	ALL_TIME
};
