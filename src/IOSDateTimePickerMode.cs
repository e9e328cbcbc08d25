/// <summary>
/// Picker modes, numbered from 1, so the values run from Time=1 to CountdownTimer=4.
/// </summary>
public enum IOSDateTimePickerMode
{
	Time = 1,
	Date,
	DateAndTime,
	CountdownTimer,
}
