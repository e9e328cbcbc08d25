/*
 * Drives the game's screens as a phase state machine. Callers set Phase, and on each Update
 * PhaseControl compares it with the previous tick's phase and runs entry actions once per change:
 * it shows and hides widgets and starts play through GameManager. Escape presses, app pause and
 * the public handlers move between phases, and time spent in a phase gates some Escape actions.
 * The remaining methods handle settings toggles saved to PlayerPrefs, store purchases, social and
 * leaderboard links, screenshot sharing on Android and screen recording through Everyplay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Diagnostics;

using Debug = UnityEngine.Debug;
using SoomlaApp;
using Soomla.Store;
using UnionAssets.FLE;

public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// Serialized, but Awake always overwrites it with LOGO, so an inspector value does not survive
    /// startup.
    /// </summary>
    [SerializeField]
    private eUI_PHASE phase = eUI_PHASE.INVALID;
    /// <summary>
    /// The phase seen on the previous Update; a difference from phase is what triggers the entry
    /// actions in PhaseControl.
    /// </summary>
    private eUI_PHASE lastTickPhase = eUI_PHASE.INVALID;
    [SerializeField]
    private RectTransform canvasRectTransformCached;
    [SerializeField]
    private CenterBehaviour center;
    [SerializeField]
    private ProtectorBehaviour protector;
    [SerializeField]
    private UITitle title;
    [SerializeField]
    private UIBestScore bestScore;
    [SerializeField]
    private UIStage stage;
    [SerializeField]
    private GameObject menu;
    [SerializeField]
    private UIPlayButton playButton;
    [SerializeField]
    private GameObject noAdsButton;
    [SerializeField]
    private GameObject otherGamesLinkButton;
    [SerializeField]
    private GameObject shopButton;
    [SerializeField]
    private GameObject leaderBoardButton;
    [SerializeField]
    private GameObject menuButton;
    [SerializeField]
    private GameObject homeButton;
    [SerializeField]
    private GameObject achievementButton;
    [SerializeField]
    private GameObject sharingButton;
    [SerializeField]
    private GameObject homeLeaderboardButton;
    [SerializeField]
    private UICommonButton homeButtonForPause;
    [SerializeField]
    private UICommonButton resumeButton;
    [SerializeField]
    private GameObject pauseButton;
    [SerializeField]
    private UICurrency currency;
    [SerializeField]
    private UIReward reward;
    [SerializeField]
    private UIProtectorShop protectorShop;
    [SerializeField]
    private GameObject[] tutorialLabel;
    [SerializeField]
    private GameObject leftSwipe;
    [SerializeField]
    private GameObject rightSwipe;
    [SerializeField]
    private GameObject logo;
    [SerializeField]
    private GameObject loadingPanel;
    [SerializeField]
    private GameObject scatteringStars;
    [SerializeField]
    private GameObject protectorShopNewIcon;
    [SerializeField]
    private GameObject homeButtonNewIcon;
    [SerializeField]
    private GameObject recIcon;
    [SerializeField]
    private GameObject credits;
    [SerializeField]
    private RectTransform creditContent;
    [SerializeField]
    private Toggle conservingBattery;
    [SerializeField]
    private Toggle musicToggle;
    [SerializeField]
    private Toggle soundToggle;
    [SerializeField]
    private GameObject unityAdsBand;
    [SerializeField]
    private GameObject watermark;
    [SerializeField]
    private Toggle recordingMode;
    /// <summary>
    /// Set by OnApplicationPause; the Android social-link coroutines clear it and check it a second
    /// later to tell whether an external app took over.
    /// </summary>
    bool leftApp;

    /// <summary>
    /// Seconds since the last phase change; EscapeButtonCheck uses it to ignore presses that come
    /// too soon after entering HOME or OVER.
    /// </summary>
    private float phasePastTime = 1.0f;

    /// <summary>
    /// Writing here has no immediate effect; entry actions run on the next Update. A change that is
    /// undone within the same frame is never seen.
    /// </summary>
    public eUI_PHASE Phase {
        get { return phase; }
        set { phase = value; }
    }
    public RectTransform CanvasRectTransformCached {
        get { return canvasRectTransformCached; }
    }
    public GameObject NoAdsButton {
        get { return noAdsButton; }
    }
    public GameObject OtherGamesLinkButton
    {
        get { return otherGamesLinkButton; }
    }
    public GameObject[] TutorialLabel {
        get { return tutorialLabel; }
    }
    public GameObject LeftSwipe {
        get { return leftSwipe; }
    }
    public GameObject RightSwipe {
        get { return rightSwipe; }
    }

    private void Awake() {
        // On Android the logo is shown here and hidden at the end of Start; LOGO has no entry
        // actions, so nothing else appears until Start picks the first real phase.
        if (Application.platform == RuntimePlatform.Android) {
            logo.SetActive(true);
        }

        phase = eUI_PHASE.LOGO;
        
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            IOSSharedApplication.OnUrlCheckResultAction += OnUrlCheckResultAction;
        }

        // These handlers switch the recording icon; the stop handler also opens the sharing
        // dialog.
        Everyplay.RecordingStarted += RecordingStartedDelegate;
        Everyplay.RecordingStopped += RecordingStoppedDelegate;

        // An interstitial is requested at startup; the leaderboard, achievement and sharing
        // handlers cancel it before opening other screens.
        Singleton<AdmobManager>.Instance.ReserveInterstitialAd();
    }

    private IEnumerator Start() {
        // On Android the logo stays up 1.6 s before the first phase is chosen and 0.9 s after, 2.5
        // s in all; other platforms skip both waits.
        if (Application.platform == RuntimePlatform.Android) {
            yield return new WaitForSeconds(1.6f);
        }

        // The done key is written and saved as soon as the tutorial phase is chosen, not when the
        // tutorial finishes.
        if (!CachedDataManager.IsTutorialDone) {
            phase = eUI_PHASE.TUTORIAL;
            PlayerPrefs.SetInt("cosmos-game-tutorial-done", 1);
            PlayerPrefs.Save();
        }
        else {
            phase = eUI_PHASE.HOME;
        }

        // Toggles are set from the cached settings, and frame rate and ambient sound are applied
        // from the same values.
        conservingBattery.isOn = CachedDataManager.IsConservingBatteryMode;
        SetFrameRate();
        
        musicToggle.isOn = CachedDataManager.IsMusicOn;
        Singleton<SoundManager>.Instance.SetAmbientOnOff();
        soundToggle.isOn = CachedDataManager.IsSoundOn;

        if (Application.platform == RuntimePlatform.Android) {
            yield return new WaitForSeconds(0.9f);
            logo.SetActive(false);
        }

        yield return null;
    }

    private void Update() {
        PhaseControl();
        EscapeButtonCheck();
    }

    private void PhaseControl() {
        // Entry actions fire only on the first tick after a change; later ticks of the same phase
        // only add time.
        bool isPhaseChanged = lastTickPhase != phase;

        if (isPhaseChanged) {
            phasePastTime = 0.0f;
        }

        switch (phase) {
            case eUI_PHASE.TUTORIAL:
                // Coming back from PAUSE skips these actions, so resuming does not hide widgets
                // again or restart the tutorial.
                if (isPhaseChanged && lastTickPhase != eUI_PHASE.PAUSE) {
                    title.Hide();
                    stage.Hide();
                    reward.Hide();
                    bestScore.Hide();
                    playButton.Hide();
                    currency.gameObject.SetActive(false);
                    menu.SetActive(false);
                    credits.SetActive(false);

                    pauseButton.SetActive(true);
                    // The center is moved and restored before GameManager starts the tutorial.
                    center.MoveToCenter();
                    center.RecoverCenter();
                    Singleton<GameManager>.Instance.PlayTutorial();
                }
                break;

            case eUI_PHASE.HOME:
                // HOME entry resets the center and protector and reveals the home buttons through
                // a delayed coroutine, which stops early if the phase changes again.
                if (isPhaseChanged) {
                    stage.Hide();
                    reward.Hide();
                    bestScore.Hide();
                    pauseButton.SetActive(false);
                    currency.gameObject.SetActive(true);
                    center.MoveToBottom();
                    center.ResetCenter();
                    protector.ResetProtector();
                    StartCoroutine(ActivateHomeStateButtons());
                }
                break;

            case eUI_PHASE.PLAY:
                // As with TUTORIAL, a return from PAUSE skips these actions, so GameManager.Play
                // is not called a second time.
                if (isPhaseChanged && lastTickPhase != eUI_PHASE.PAUSE) {
                    title.Hide();
                    reward.Hide();
                    bestScore.Hide();
                    playButton.Hide();
                    protectorShop.gameObject.SetActive(false);
                    menu.SetActive(false);
                    credits.SetActive(false);

                    pauseButton.SetActive(true);
                    stage.Show();
                    center.MoveToCenter();
                    center.RecoverCenter();
                    Singleton<GameManager>.Instance.Play();
                }
                break;

            case eUI_PHASE.PAUSE:
                // Only the pause controls are shown here; nothing in this case stops the game
                // itself.
                if (isPhaseChanged) {
                    homeButtonForPause.Show();
                    resumeButton.Show();
                }
                break;

            case eUI_PHASE.OVER:
                if (isPhaseChanged) {
                    pauseButton.SetActive(false);

                    // Each destroy call is guarded by state, so a center or protector that is
                    // already destroyed is not destroyed again.
                    if (center.State != eCENTER_STATE.DESTROYED) {
                        center.DestroyCenter();
                    }

                    if (protector.State != ePROTECTOR_STATE.DESTROYED) {
                        protector.DestroyProtector();
                    }

                    StartCoroutine(ActivateOverStateButtons());
                }
                break;

            case eUI_PHASE.INVALID:
            case eUI_PHASE.LOGO:
            default:
                break;
        }
        // Recorded after the switch, so the next tick compares against the phase handled now.
        lastTickPhase = phase;
        phasePastTime += Time.deltaTime;
    }

    public void Play() {
        Singleton<UIManager>.Instance.Phase = eUI_PHASE.PLAY;
    }

    public void PlayTutorial() {
        Singleton<UIManager>.Instance.Phase = eUI_PHASE.TUTORIAL;
    }
	/// <summary>
	/// GetKeyUp is true only on the frame the key is released, so holding the key does not repeat
	/// the action.
	/// </summary>
	private void EscapeButtonCheck() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
            // TUTORIAL is treated like PLAY here.
            if (phase == eUI_PHASE.PLAY || phase == eUI_PHASE.TUTORIAL) {
                phase = eUI_PHASE.PAUSE;
            }
            else if (phase == eUI_PHASE.PAUSE) {
                Resume();
            }
            else if (phase == eUI_PHASE.HOME) {
                // In HOME one press closes one overlay: the menu first, then credits, then the
                // shop. The app quits only when none of them is open.
                if (menu.activeSelf) {
                    menu.SetActive(false);
                    return;
                }
                if (credits.activeSelf) {
                    credits.SetActive(false);
                    return;
                }
                if (protectorShop.gameObject.activeSelf) {
                    protectorShop.gameObject.SetActive(false);
                    return;
                }
                // Quitting needs more than 0.1 s in HOME, so a press right after arriving does not
                // close the app; PlayerPrefs are saved first.
                if (phasePastTime > 0.1f) {
                    PlayerPrefs.Save();
                    Application.Quit();
                }
            }
            else if (phase == eUI_PHASE.OVER) {
                // OVER ignores presses for its first second before allowing a return to HOME.
                if (phasePastTime > 1.0f) {
                    phase = eUI_PHASE.HOME;
                }
            }
            
		}
	}

    void OnApplicationQuit() {
        // Cancels Unity's quit and ends the process directly, so the app stops here instead of
        // going through Unity's normal shutdown.
        Application.CancelQuit();
        Process.GetCurrentProcess().Kill();
    }

    /// <summary>
    /// Staggers the home buttons; title after 0.4 s, the rest 0.1 s later, unless HOME was left
    /// meanwhile.
    /// </summary>
    private IEnumerator ActivateHomeStateButtons() {
        yield return new WaitForSeconds(0.4f);
        if (phase != eUI_PHASE.HOME) yield break;

        title.Show();
        yield return new WaitForSeconds(0.1f);
        if (phase != eUI_PHASE.HOME) yield break;
        if (!playButton.gameObject.activeSelf) {
            playButton.gameObject.SetActive(true);
        }

        // The restricted-ads flag picks which of the two buttons turns on: the other-games link or
        // the no-ads purchase.
        if (Singleton<AdmobManager>.Instance.IsAdsRestricted) {
            otherGamesLinkButton.SetActive(true);
        }
        else {
            noAdsButton.SetActive(true);
        }

        shopButton.SetActive(true);

        menuButton.SetActive(true);
        homeLeaderboardButton.SetActive(true);
    }

    private IEnumerator ActivateOverStateButtons() {
        // The play button appears after 0.9 s whatever the phase; the other buttons follow 1.15 s
        // later, 2.05 s after entry, only if the phase is still OVER.
        yield return new WaitForSeconds(0.9f);
        playButton.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.15f);

        if (phase == eUI_PHASE.OVER) {
            homeButton.SetActive(true);
            achievementButton.SetActive(true);
            leaderBoardButton.SetActive(true);
            sharingButton.SetActive(true);
            bestScore.gameObject.SetActive(true);
            reward.gameObject.SetActive(true);
        }
    }

    public void SetCurrency(int amount, bool beat = false) {
        currency.SetCurrency(amount, beat);
    }

    public void UpdateProtetorItem(String itemId) {
        protectorShop.UpdateProtectorItem(itemId);
    }

    public void SetLoadingPanel(bool visible, float deactivateTime = 0.0f) {
        // Any pending auto-hide is cancelled first; e.g. SetLoadingPanel(true, 3) followed by
        // SetLoadingPanel(true) leaves the panel up until it is hidden explicitly. The string
        // forms of start and stop are paired so the stop matches.
        StopCoroutine("DeactivateLoadingPanelProcess");
        loadingPanel.SetActive(visible);

        if (visible && deactivateTime > 0.0f) {
            StartCoroutine("DeactivateLoadingPanelProcess", deactivateTime);
        }
    }

    private IEnumerator DeactivateLoadingPanelProcess(float time) {
        yield return new WaitForSeconds(time);
        loadingPanel.SetActive(false);
    }

    public bool IsLoadingPanelOn() {
        return loadingPanel.activeSelf;
    }

    public void ScatteringStars() {
        Singleton<SoundManager>.Instance.Play(eRESERVED_SOUND.COIN_SCATTERING, eSOUND_CHANNEL.EFFECT, false);
        // Deactivating and then activating restarts the effect object, so it replays even if it
        // was already showing.
        scatteringStars.SetActive(false);
        scatteringStars.SetActive(true);
    }

    public void SetNewProtectorIcon(bool visible) {
        protectorShopNewIcon.SetActive(visible);
        homeButtonNewIcon.SetActive(visible);
    }

    private void RecordingStartedDelegate() {
        recIcon.SetActive(true);
    }

    private void RecordingStoppedDelegate() {
        recIcon.SetActive(false);
        Everyplay.ShowSharingModal();
    }

    public void SetFrameRate() {
        // Battery saving sets the target to 30 fps, otherwise 60.
        if (CachedDataManager.IsConservingBatteryMode) {
            Application.targetFrameRate = 30;
        }
        else {
            Application.targetFrameRate = 60;
        }
    }

    public void Pause() {
        phase = eUI_PHASE.PAUSE;
    }

    void OnApplicationPause(bool pauseStatus) {
        // Unity calls this both when the app goes to the background and when it returns, and the
        // flag is set either way. Only PLAY is paused; TUTORIAL keeps its phase.
        if (phase == eUI_PHASE.PLAY) {
            Pause();
        }

        PlayerPrefs.Save();
        leftApp = true;
    }

    public void Rate() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.whitedwarf");
    }

    public void OtherGamesLink() {
        Application.OpenURL("http://games.example");
    }

    public void TwoMDLink() {
        Application.OpenURL("http://audiojungle.net/user/example-composer-a");
    }

    public void HakanLink() {
        Application.OpenURL("http://audiojungle.net/user/example-composer-b");
    }

    public void PurchaseNoAdsProduct() {
        // The purchase is skipped when ads are already restricted.
        if (!Singleton<AdmobManager>.Instance.IsAdsRestricted) {
            StoreInventory.BuyItem(CosmosAssets.NO_ADS_LTVG.ItemId);
        }
    }

    public void Resume() {
        // Picks the phase from the game's state; if the game is in neither PLAY nor TUTORIAL, the
        // phase stays PAUSE. Entry actions skip a return from PAUSE, so the run is not restarted.
        if (Singleton<GameManager>.Instance.State == eGAME_STATE.PLAY) {
            Singleton<UIManager>.Instance.Phase = eUI_PHASE.PLAY;
        }
        else if (Singleton<GameManager>.Instance.State == eGAME_STATE.TUTORIAL) {
            Singleton<UIManager>.Instance.Phase = eUI_PHASE.TUTORIAL;
        }
    }

    public void ToggleMenu() {
        // Works only in HOME. The shop and credits are closed first, so the menu opens alone.
        if (Singleton<UIManager>.Instance.Phase != eUI_PHASE.HOME) {
            return;
        }

        protectorShop.gameObject.SetActive(false);
        credits.SetActive(false);
        menu.SetActive(!menu.activeSelf);
    }

    public void ShowCredits() {
        // Unlike the other toggles it has no HOME check and leaves the shop alone; the credit
        // content is moved back to its start position each time.
        menu.SetActive(false);
        creditContent.anchoredPosition = Vector2.zero;
        credits.SetActive(!credits.activeSelf);
    }

    public void ToggleProtectorShop() {
        if (Singleton<UIManager>.Instance.Phase != eUI_PHASE.HOME) {
            return;
        }

        menu.SetActive(false);
        credits.SetActive(false);

        if (protectorShop.gameObject.activeSelf) {
            protectorShop.Hide();
        }
        else {
            protectorShop.Show();
        }
    }

    public void GoHome() {
        // A running game or tutorial is reset before the switch to HOME; in other game states only
        // the phase changes.
        if (Singleton<GameManager>.Instance.State == eGAME_STATE.TUTORIAL ||
            Singleton<GameManager>.Instance.State == eGAME_STATE.PLAY) {
            Singleton<GameManager>.Instance.GameResetProcess();
        }
        Singleton<UIManager>.Instance.Phase = eUI_PHASE.HOME;
    }

    public void ShowAchievement() {
        // Any pending interstitial is cancelled before the native achievements screen opens;
        // platforms other than Android and iOS do nothing.
        Singleton<AdmobManager>.Instance.CancelInterstitialAd();

        if (Application.platform == RuntimePlatform.Android) {
            GooglePlayManager.Instance.ShowAchievements();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Social.ShowAchievementsUI();
        }
    }

    public void ShowLeaderboard() {
        Singleton<AdmobManager>.Instance.CancelInterstitialAd();

        if (Application.platform == RuntimePlatform.Android) {
            GooglePlayManager.Instance.ShowLeaderboard();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Social.ShowLeaderboardUI();
        }
    }
    
    public void ToggleConservingBattery() {
        // Copies the toggle into the cached setting and its PlayerPrefs key, applies the frame
        // rate and saves.
        if (conservingBattery.isOn) {
            CachedDataManager.IsConservingBatteryMode = true;
            PlayerPrefs.SetInt("cosmos-game-conserving-battery-mode", 1);
        }
        else {
            CachedDataManager.IsConservingBatteryMode = false;
            PlayerPrefs.SetInt("cosmos-game-conserving-battery-mode", 0);
        }
        Singleton<UIManager>.Instance.SetFrameRate();
        PlayerPrefs.Save();
    }

    public void ToggleMusic() {
        if (musicToggle.isOn) {
            CachedDataManager.IsMusicOn = true;
            PlayerPrefs.SetInt("cosmos-game-music-on", 1);
        }
        else {
            CachedDataManager.IsMusicOn = false;
            PlayerPrefs.SetInt("cosmos-game-music-on", 0);
        }
        // Ambient sound is switched right after the cached flag changes.
        Singleton<SoundManager>.Instance.SetAmbientOnOff();
        PlayerPrefs.Save();
    }

    public void ToggleSound() {
        if (soundToggle.isOn) {
            // The toggle sound plays only on an off-to-on change, after the flag is set so the
            // sound can be heard; setting on while already on is silent.
            if (!CachedDataManager.IsSoundOn) {
                CachedDataManager.IsSoundOn = true;
                Singleton<SoundManager>.Instance.Play(eRESERVED_SOUND.TOGGLE, eSOUND_CHANNEL.EFFECT, false);
            }
            else {
                CachedDataManager.IsSoundOn = true;
            }
            PlayerPrefs.SetInt("cosmos-game-sound-on", 1);
        }
        else {
            CachedDataManager.IsSoundOn = false;
            PlayerPrefs.SetInt("cosmos-game-sound-on", 0);
        }
        PlayerPrefs.Save();
    }

    public void SharingScreenshot() {
        Singleton<AdmobManager>.Instance.CancelInterstitialAd();
        StartCoroutine(CaptureAndSharingProcess());
    }

    private IEnumerator CaptureAndSharingProcess() {
        Singleton<AdmobManager>.Instance.HideBanner();
        // Hides the ad band and shows the watermark so the capture has the watermark and no ads;
        // the band is restored only if it was on, also when the capture or a Java call fails.
        bool unityAdsBandOn = unityAdsBand.activeSelf;
        if (unityAdsBandOn) {
            unityAdsBand.SetActive(false);
        }
        watermark.SetActive(true);
        // Waiting for the end of the frame lets ReadPixels copy the finished frame, with the
        // watermark drawn and the ad band gone.
        yield return new WaitForEndOfFrame();

        try {
            // The score is floored, e.g. 123.9 is shared as 123.
            int scoreInteger = Mathf.FloorToInt(Singleton<GameManager>.Instance.Score);
            string path = Application.persistentDataPath + "/share.png";
            // A full-screen RGB24 copy without mipmaps; it is destroyed right after encoding, and
            // the PNG replaces any earlier share.png.
            Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            byte[] bytes = image.EncodeToPNG();
            Destroy(image);
            System.IO.File.WriteAllBytes(path, bytes);

            // The share intent is built through the Android Java bridge and carries subject, title
            // and text.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "image/*");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Best Game Ever!");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "White Dwarf");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "I scored " + scoreInteger + " in #WhiteDwarf\nApp Store: http://apple.co/example\nGoogle Play: http://bit.ly/example");

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

            bool fileExist = fileObject.Call<bool>("exists");
            // The image is attached as a stream only when the file exists; otherwise only the text
            // is shared.
            if (fileExist) {
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            }

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // The intent is started from Unity's current activity.
            currentActivity.Call("startActivity", intentObject);
        }
        finally {
            if (unityAdsBandOn) {
                unityAdsBand.SetActive(true);
            }
            watermark.SetActive(false);
            Singleton<AdmobManager>.Instance.ShowBanner();
        }
    }

    public void RestorePurchases() {
        SoomlaStore.RestoreTransactions();
    }

    public void MoveToDeveloperFacebookPage() {
        // Android opens the app link and falls back to the web page. iOS asks the native side
        // whether the scheme can open, and OnUrlCheckResultAction picks the link.
        if (Application.platform == RuntimePlatform.Android) {
            StartCoroutine(OpenFacebookPage());
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            ISN_Singleton<IOSSharedApplication>.Instance.CheckUrl("fb://");
        }
    }

    public void MoveToDeveloperTwitter() {
        if (Application.platform == RuntimePlatform.Android) {
            StartCoroutine(OpenTwitter());
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            ISN_Singleton<IOSSharedApplication>.Instance.CheckUrl("twitter://");
        }
    }

    private IEnumerator OpenFacebookPage() {
        // leftApp is cleared and the app link is tried; if no OnApplicationPause arrives within 1
        // s, the web page is opened instead.
        leftApp = false;
        Application.OpenURL("fb://profile/0000000000000000");
        yield return new WaitForSeconds(1.0f);
        if (!leftApp) {
            Application.OpenURL("https://www.facebook.com/example.whitedwarf");
        }
    }

    private IEnumerator OpenTwitter() {
        leftApp = false;
        Application.OpenURL("twitter://user?screen_name=example_dev");
        yield return new WaitForSeconds(1.0f);
        if (!leftApp) {
            Application.OpenURL("https://twitter.com/example_dev");
        }
    }

    private void OnUrlCheckResultAction(ISN_CheckUrlResult result) {
        // Success opens the app link for the checked scheme and failure opens the web page; other
        // schemes are ignored.
        if (result.IsSucceeded) {
            if ("fb://".Equals(result.url)) {
                Application.OpenURL("fb://profile/0000000000000000");
            }
            else if ("twitter://".Equals(result.url)) {
                Application.OpenURL("twitter://user?screen_name=example_dev");
            }
        }
        else {
            if ("fb://".Equals(result.url)) {
                Application.OpenURL("https://www.facebook.com/example.whitedwarf");
            }
            else if ("twitter://".Equals(result.url)) {
                Application.OpenURL("https://twitter.com/example_dev");
            }
        }
    }

    public void SendSupportingEmail() {
        // Android builds a mailto link with percent escapes (%0A newline, %3A colon, %20 space,
        // %40 at-sign), with device, OS and version added unescaped. iOS sends the same text
        // through the native mail sheet, with </br> breaks.
        if (Application.platform == RuntimePlatform.Android) {
            Application.OpenURL(
                "mailto:support%40whitedwarf.example" + 
                "?subject=White%20Dwarf%20Support" +
                "&body=-------------------------------------%0ADevice%3A" + 
                SystemInfo.deviceModel + "%0AOS%3A" + 
                SystemInfo.operatingSystem + "%0AVersion%3A" + 
                Application.version + 
                "%0APlease%20describe%20your%20issue%20below%0AThanks for emailing me%0A-------------------------------------%0A");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            ISN_Singleton<IOSSocialManager>.Instance.SendMail("White Dwarf Support",
                "-------------------------------------</br>Device:" +
                SystemInfo.deviceModel + "</br>OS:" +
                SystemInfo.operatingSystem + "</br>Version:" +
                Application.version +
                "</br>Please describe your issue below</br>Thanks for emailing me</br>-------------------------------------",
                "support@whitedwarf.example");
        }
    }

    public void ToggleRecordingMode() {
        // Turning on starts recording only where it is supported; otherwise the toggle is set back
        // off. Turning off tags a running recording with the floored score and the stage before
        // stopping it.
        if (recordingMode.isOn) {
            if (Everyplay.IsRecordingSupported()) {
                Everyplay.StartRecording();
            }
            else {
                recordingMode.isOn = false;
            }
        }
        else {
            if (Everyplay.IsRecording()) {
                Everyplay.SetMetadata("score", Mathf.FloorToInt(Singleton<GameManager>.Instance.Score));
                Everyplay.SetMetadata("day", Singleton<GameManager>.Instance.Stage);
                Everyplay.StopRecording();
            }
        }
    }

    public void StopRecording() {
        // Only clears the toggle state; it calls no recording method itself.
        recordingMode.isOn = false;
    }
}
