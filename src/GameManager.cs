/*
 * Runs one game session frame by frame: Update handles the current state, then the keyboard
 * commands, then syncs the time scale. Play and PlayTutorial reset the session fields and start
 * the first phase through PhaseManager. StateControl moves on to the next phase whenever the
 * current one reports DONE. A destroyed center retries the tutorial phase after a delay, or ends a
 * normal run. Ending a run sets the state to IDLE and starts ResultProcess, which grants currency,
 * posts the score and achievements, saves a record and decides whether to show an ad. Score is a
 * float that AddScore accumulates, while the high score, last score and leaderboard all use its
 * floored value.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections;

public class GameManager : Singleton<GameManager>
{
	[SerializeField]
	CenterBehaviour center;
	public CenterBehaviour Center { get { return this.center; } }
	[SerializeField]
	ProtectorBehaviour protector;
	public ProtectorBehaviour Protector { get { return this.protector; } }

	[SerializeField]
	Camera backgroundCamera;
	public Camera BackgroundCamera { get { return this.backgroundCamera; } }

	[SerializeField]
	eGAME_STATE state;
	public eGAME_STATE State
	{ 
		get { return this.state; }
	}

	[SerializeField]
	ePHASE_DIFFICULTY difficulty;

	[SerializeField]
	float score;
	public float Score {
		get { return this.score; }
		set { this.score = value; }
	}

	/// <summary>
	/// Starts at -1, so a first run's floored score of zero or more cannot match it in
	/// ResultProcess.
	/// </summary>
	int lastScore = -1;
	public int LastScore 
	{ 
		get { return this.lastScore; }
	}

	[SerializeField]
	int highScore;
	public int HighScore {
		get { return this.highScore; }
		set { this.highScore = value; }
	}

	bool isNewRecord;
	public bool IsNewRecord
	{
		get { return this.isNewRecord; }
	}

	[SerializeField]
	int stage;
	public int Stage {
		get { return this.stage; }
		set { this.stage = value; }
	}

	string lastStageName = string.Empty;
	public string LastStageName { 
		get { return this.lastStageName; }
	}

	int reward;
	public int Reward {
		get { return this.reward; }
		set { this.reward = value; }
	}

	void Start()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			GooglePlayManager.Instance.Authenticate();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			GameCenterManager.Init();
		}
	}
	
	void Update()
	{
		StateControl();

		CommandControl();

		TimeControl();
	}

	public void Play()
	{
		this.state = eGAME_STATE.PLAY;

		this.reward = 0;
		this.score = 0;
		this.stage = 1;
		this.isNewRecord = false;
		
		// A TEST difficulty persists across plays; any other value restarts at EASY.
		if(difficulty != ePHASE_DIFFICULTY.TEST)
		{
			difficulty = ePHASE_DIFFICULTY.EASY;
		}
		
		PhaseManager.Instance.ActivateNextPhase(difficulty);
		this.lastStageName = PhaseManager.Instance.CurrentPhase.name;

		AdmobManager.Instance.CancelInterstitialAd();
	}

	/// <summary>
	/// Grows only while the tutorial center is destroyed, and is reset to 0 after each retry.
	/// </summary>
	float tutorialPastTime = 0;
	[SerializeField]
	float tutorialIntervalTime = 2;
	int tutorialIndex = 0;
	public void PlayTutorial()
	{
		this.state = eGAME_STATE.TUTORIAL;

		this.tutorialIndex = 0;
		this.difficulty = ePHASE_DIFFICULTY.TUTORIAL;
		PhaseManager.Instance.ActivateSpecificPhase(difficulty, tutorialIndex);

		AdmobManager.Instance.CancelInterstitialAd();
	}

	/// <summary>
	/// Example: score 9.7 plus 0.5 gives 10.2, which floors to 10, so a highScore of 9 becomes 10
	/// and isNewRecord is set; that flag stays true until Play clears it.
	/// </summary>
	public void AddScore(float value)
	{
		score += value;

		int scoreInteger = Mathf.FloorToInt(this.score);
		if (this.highScore < scoreInteger)
		{
			this.highScore = scoreInteger;
			this.isNewRecord = true;
		}
	}

	#region STATE CONTROL

	void StateControl()
	{
		switch (state)
		{
			case eGAME_STATE.IDLE:
				break;

			case eGAME_STATE.TUTORIAL:
				{
					// A destroyed center does not end the tutorial: once more than
					// tutorialIntervalTime seconds pass, the same tutorial index is reactivated
					// and the center is recovered.
					if (center.State == eCENTER_STATE.DESTROYED)
					{
						PhaseManager.Instance.EndCurrentPhase();
						
						tutorialPastTime += Time.deltaTime;

						if (tutorialIntervalTime < tutorialPastTime)
						{
							PhaseManager.Instance.ActivateSpecificPhase(difficulty, tutorialIndex);

							center.RecoverCenter();

							tutorialPastTime = 0;
						}
					}
					else
					{
						// Checks that CurrentPhase exists before reading its State.
						if (PhaseManager.Instance.CurrentPhase && PhaseManager.Instance.CurrentPhase.State == ePHASE_STATE.DONE)
						{
							++tutorialIndex;

							// After the last tutorial phase, the game returns home and leaves
							// before it activates another phase.
							if (PhaseManager.Instance.Count(ePHASE_DIFFICULTY.TUTORIAL) <= tutorialIndex)
							{
								UIManager.Instance.GoHome();

								return;
							}
							
							PhaseManager.Instance.ActivateSpecificPhase(difficulty, tutorialIndex);

							this.lastStageName = PhaseManager.Instance.CurrentPhase.name;
						}
					}
				}
				break;

			case eGAME_STATE.PLAY:
				{
					// GameOverProcess switches the state to IDLE, so this branch runs only once
					// per death.
					if (center.State == eCENTER_STATE.DESTROYED)
					{
						GameOverProcess();
					}
					else
					{
						if (PhaseManager.Instance.CurrentPhase && PhaseManager.Instance.CurrentPhase.State == ePHASE_STATE.DONE)
						{
							// The stage goes up by one for each finished phase, and unless the
							// difficulty is TEST it is derived again from the new stage.
							++stage;

							if(difficulty != ePHASE_DIFFICULTY.TEST)
							{
								difficulty = PhaseManager.Instance.GetDifficulty(stage);
							}
							
							PhaseManager.Instance.ActivateNextPhase(difficulty);
							
							this.lastStageName = PhaseManager.Instance.CurrentPhase.name;
						}
					}
				}
				break;
		}
	}

	void GameOverProcess()
	{
		PhaseManager.Instance.EndCurrentPhase();

		state = eGAME_STATE.IDLE;
		
		StartCoroutine(ResultProcess());
	}

	IEnumerator ResultProcess()
	{
		// Example: dying on stage 4 grants 3 currency; dying on stage 1 grants none, and reward
		// keeps the 0 that Play set.
		if(1 < stage)
		{
			reward = stage-1;
			StoreInventory.GiveItem(CosmosAssets.STAR_CURRENCY.ItemId, reward);
		}
		
		UIManager.Instance.Phase = eUI_PHASE.OVER;

		yield return new WaitForSeconds(0.1f);

		// POST TO LEADER BOARD
		int scoreInteger = Mathf.FloorToInt(GameManager.Instance.Score);
		float adDelay = 0;
		bool noAds = false;
		
		SocialManager.Instance.PostScoreToLeaderboard(scoreInteger);
		SocialManager.Instance.UnlockAchievementScoreReach(scoreInteger);
		
		// Each matched score achievement adds 2 seconds before the ad; with both matched, the ad
		// waits 2.5 + 4 = 6.5 seconds.
		bool isEqualToSpecificScore = SocialManager.Instance.UnlockAchievementSpecificScore(scoreInteger);
		
		if(isEqualToSpecificScore)
		{
			adDelay += 2f;
		}
		
		SocialManager.Instance.IncreasePlayTimeCount();
		SocialManager.Instance.IncreaseTotalPlayDays(stage-1);
		
		// Compares with the previous run's floored score before lastScore is overwritten below.
		if (lastScore == scoreInteger)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				SocialManager.Instance.UnlockSpecificAchievement("CgkInbzW_sYeEAIQBg");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				SocialManager.Instance.UnlockSpecificAchievement("dalrovio.whitedwarf.score_same_001");
			}
			
			adDelay += 2f;

		}
		
		this.lastScore = scoreInteger;

		yield return null;

		// SAVE HIGH SCORE
		if (this.isNewRecord)
		{
			CachedDataManager.Instance.SaveHighScore(scoreInteger);
			noAds = true;
		}

		yield return new WaitForSeconds(0.35f);

		ProtectorItemManager.Instance.RewardProcess(scoreInteger);
		
		if (!Everyplay.IsRecording() && !noAds)
		{
			AdmobManager.Instance.ShowInterstitialAd(2.5f + adDelay);
		}
		
		// The rating popup opens only when it has not been suggested yet and the floored score
		// exceeds 60.
		if(!CachedDataManager.DoesRatingSuggested && 60 < scoreInteger) 
		{
			UIPopupManager.Instance.OpenRatingPopup();
		}
		
		GoogleAnalyticsManager.Instance.ReportResult();
	}

	#endregion

	public void GameResetProcess()
	{
		PhaseManager.Instance.EndCurrentPhase();

		state = eGAME_STATE.IDLE;
	}

	/// <summary>
	/// Keyboard shortcuts: D destroys the center; Space starts a run from IDLE, or else ends the
	/// current phase; S grants 100 currency, in debug builds only.
	/// </summary>
	void CommandControl()
	{
		if (Input.GetKeyDown(KeyCode.D))
		{
			center.DestroyCenter();
		}
		else if (Input.GetKeyDown(KeyCode.Space))
		{
			if (state == eGAME_STATE.IDLE)
			{
				UIManager.Instance.Play();
			}
			else
			{
				PhaseManager.Instance.EndCurrentPhase();
			}
		}
		else if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.S))
		{
			StoreInventory.GiveItem(CosmosAssets.STAR_CURRENCY.ItemId, 100);
		}
	}
	
	[Range(0, 2)]
	public float TimeScale = 1;
	/// <summary>
	/// Runs every frame, so any other change to Time.timeScale is replaced by this inspector value
	/// on the next frame.
	/// </summary>
	void TimeControl()
	{
		if (this.TimeScale != Time.timeScale)
		{
			Time.timeScale = this.TimeScale;
		}
	}
}
