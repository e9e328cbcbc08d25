/// <summary>
/// Possible outcomes of a dialog, including rating and remind choices.
/// </summary>
public enum IOSDialogResult {
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
};
