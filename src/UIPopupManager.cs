/*
 * Holds the scene's popup dialogs and runs the rating prompt. OpenRatingPopup opens the prompt at
 * most once per run, two seconds after the request. Either rating button stores the same saved
 * flag.
 */
using UnityEngine;
using System.Collections;

public class UIPopupManager : Singleton<UIPopupManager>
{
	[SerializeField] private UIPopupDialog ratingPopup;
	private bool ratingPopupOpenedInRuntime = false;

	[SerializeField] private UIPopupDialog purchaseSucceedPopup;
	[SerializeField] private UIPopupDialog purchaseFailedPopup;
	[SerializeField] private UIPopupDialog purchaseRestoredPopup;
	[SerializeField] private UIPopupDialog restoringPurchaseFailedPopup;


	public UIPopupDialog RatingPopup							{get{return this.ratingPopup;}}

	public UIPopupDialog PurchaseSucceedPopup					{get{return this.purchaseSucceedPopup;}}

	public UIPopupDialog PurchaseFailedPopup					{get{return this.purchaseFailedPopup;}}

	public UIPopupDialog PurchaseRestoredPopup					{get{return this.purchaseRestoredPopup;}}

	public UIPopupDialog RestoringPurchaseFailedPopup			{get{return this.restoringPurchaseFailedPopup;}}


	//Public.
	public bool OpenRatingPopup()
	{
		// Returns false when the rating popup was already requested this run. The flag is set
		// before the delay, so repeated calls during those two seconds also return false.
		if(this.ratingPopupOpenedInRuntime)
		{
			return false;
		}

		this.ratingPopupOpenedInRuntime = true;

		Singleton<AdmobManager>.Instance.CancelInterstitialAd();

		StartCoroutine(OpenRatingPopupProcess());

		return true;
	}


	//Rating.
	private IEnumerator OpenRatingPopupProcess()
	{
		yield return new WaitForSeconds(2.0f);

		this.ratingPopup.Open();
	}


	//Done in "Rate Now" button.
	public void RateNow()
	{
		// The value is written and saved at once, so it is kept even if the app closes right after
		// the link opens.
		PlayerPrefs.SetInt("cosmos-game-rating-suggestion", 1);
		PlayerPrefs.Save();

		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dalrovio.whitedwarf");
	}


	//Done in "No thanks" button.
	public void RatingNoThanks()
	{
		// Declining stores the same value as rating, so both buttons leave the same saved state.
		PlayerPrefs.SetInt("cosmos-game-rating-suggestion", 1);
		PlayerPrefs.Save();
	}
}
