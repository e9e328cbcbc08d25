/*
 * Reward screen that shows the run's reward, offers a rewarded video that triples it, and runs a
 * free gift that becomes available once a set number of minutes has passed since the last one.
 * OnEnable chooses between the countdown and the gift-now label. GiveFreeGiftProcess then saves
 * the new time, pays out stars and restarts the countdown.
 */
using UnityEngine;
using System.Collections;
using Soomla.Store;
using UnityEngine.UI;

public class UIReward : MonoBehaviour
{
	//Show indicated amount of reward that user could acquire.
	[SerializeField] private Text rewardAmount;
	[SerializeField] private GameObject unityAdsBand;

	//Free gift
	[SerializeField] private Text freeGiftTimeLabel;
	[SerializeField] private Text freeGiftTimer;
	[SerializeField] private Text freeGiftNow;
	[SerializeField] private GameObject freeGiftIcon = null;
	[SerializeField] private Text freeGiftResult = null;
	[SerializeField] private Animation freeGiftIconAnimationCached = null;

	private Animation animationCached;


	//Protected.
	private void Awake()
	{
		this.animationCached = GetComponent<Animation>();
	}


	private void OnEnable()
	{
		this.rewardAmount.text = Singleton<GameManager>.Instance.Reward.ToString();
		// The video offer is hidden when the reward is zero, because doubling it would give
		// nothing.
		this.unityAdsBand.SetActive(Singleton<GameManager>.Instance.Reward != 0);

        System.TimeSpan timeSpan = System.DateTime.Now - CachedDataManager.LastFreeGiftReceivedTime;
        // Partial minutes are dropped, so 59.9 minutes count as 59.
        int minutesPassed = (int)timeSpan.TotalMinutes;

        if (minutesPassed >= Singleton<StoreManager>.Instance.FreeGiftIntervalMin)
		{
			this.freeGiftTimeLabel.gameObject.SetActive(false);
			this.freeGiftNow.gameObject.SetActive(true);
		}
		else
		{
			// Shows the minutes left; for example, a 180-minute interval with 45 passed shows 135.
			SetFreeGiftTimer(Singleton<StoreManager>.Instance.FreeGiftIntervalMin - minutesPassed);

            this.freeGiftTimeLabel.gameObject.SetActive(true);
			this.freeGiftNow.gameObject.SetActive(false);
		}

		this.freeGiftIcon.SetActive(true);
		this.freeGiftResult.gameObject.SetActive(false);
	}


	private void SetFreeGiftTimer(int min)
	{
		// Formats minutes as hours and minutes with two digits each, so 135 becomes "02:15".
		this.freeGiftTimer.text = (min / 60).ToString("D2") + ":" + (min % 60).ToString("D2");
	}


	//Public.
	public void PlayUnityAds()
	{
		Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.COMMON_CLICK, channel : eSOUND_CHANNEL.EFFECT, loop : false);

		UnityAdsHelper.ShowAd("rewardedVideoZone", RewardUserForWatchingVideoAds);
		this.unityAdsBand.SetActive(false);

		Singleton<AdmobManager>.Instance.CancelInterstitialAd();

		Singleton<GoogleAnalyticsManager>.Instance.ReportUnityAds();
	}


	private void RewardUserForWatchingVideoAds()
	{
		// The bonus is twice the reward and is added to it, so a reward of 10 becomes 30 while 20
		// stars go into the store inventory.
		int bonus = Singleton<GameManager>.Instance.Reward * 2;
		Singleton<GameManager>.Instance.Reward += bonus;
		this.rewardAmount.text = Singleton<GameManager>.Instance.Reward.ToString();

		StoreInventory.GiveItem(itemId : CosmosAssets.STAR_CURRENCY.ItemId, amount : bonus);

		//Star effect.
		Singleton<UIManager>.Instance.ScatteringStars();
	}


    public void GiveFreeGift()
    {
		StartCoroutine(GiveFreeGiftProcess());
    }

	private IEnumerator GiveFreeGiftProcess()
	{
		Singleton<SoundManager>.Instance.Play(label : eRESERVED_SOUND.POPUP, channel : eSOUND_CHANNEL.EFFECT, loop : false);

		this.freeGiftIconAnimationCached.Play("giftOpen");

		//Star effect
		yield return new WaitForSeconds(1.25f);

		Singleton<UIManager>.Instance.ScatteringStars();

		yield return new WaitForSeconds(0.75f);

		// Unity's integer Random.Range excludes the maximum, so the gift is at least
		// FreeGiftMinAmount and below FreeGiftMaxAmount.
		int giftAmount = Random.Range(Singleton<StoreManager>.Instance.FreeGiftMinAmount, Singleton<StoreManager>.Instance.FreeGiftMaxAmount);

		this.freeGiftResult.text = giftAmount.ToString();
		this.freeGiftResult.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.1f);

		//First, modify last receiving time.
		Singleton<CachedDataManager>.Instance.SaveLastFreeGiftReceivedTime();

		//Give some stars to user.
		StoreInventory.GiveItem(itemId : CosmosAssets.STAR_CURRENCY.ItemId, amount : giftAmount);
		
		this.freeGiftIcon.SetActive(false);

		yield return new WaitForSeconds(1.5f);

        // After the 3.6 s sequence, the countdown restarts at the full interval.
        SetFreeGiftTimer(Singleton<StoreManager>.Instance.FreeGiftIntervalMin);

        this.freeGiftTimeLabel.gameObject.SetActive(true);
        this.freeGiftNow.gameObject.SetActive(false);

        Singleton<GoogleAnalyticsManager>.Instance.ReportReward(giftAmount);
	}


    public void Hide()
	{
        if (this.gameObject.activeSelf)
        {
            this.StartCoroutine(this.HideProcess());
        }
	}


	private IEnumerator HideProcess()
	{
		// Starting at the end with speed -1 plays the appearing clip backwards to hide. The speed
		// goes back to 1 afterwards, so the next appearance plays forward.
		this.animationCached["rewardAppearing"].normalizedTime = 1.0f;
		this.animationCached["rewardAppearing"].speed = -1.0f;

		this.animationCached.Play();

		yield return new WaitForSeconds(this.animationCached["rewardAppearing"].length);

		this.animationCached["rewardAppearing"].speed = 1.0f;

		this.gameObject.SetActive(false);
	}
}
