/*
 * Declares the game's shared enumerations for units, phases, UI, sounds, generators and
 * object-pool types, plus interfaces for banner and interstitial ad clients, ad position and
 * gender enums, and a serializable per-phase colour set. The ad client interfaces separate
 * creating an ad from loading it with a request, and from later showing or destroying it;
 * interstitials can also report whether they have loaded. Nothing here holds state. The enums are
 * consumed elsewhere: eOBJECT_TYPE selects what the object pool hands out, and eUI_PHASE.PAUSE
 * halts generator and unit updates.
 */
using System;
using UnityEngine;

public enum eCOLORLABEL { TERESA, PINK, PINKBLUE, REDBLACK, ICONIC, PURPLE, MINT, EMERALD, SUNNY, GREEN, DESERTNIGHT, PASTEL, BLUEHALL};
public enum eCENTER_STATE { STABLE, DESTROYED, RECOVERY, RESET };
/// <summary>
/// A destroyer lists which of these triggers start its destroy process: Destroy, EnterCore or
/// PhaseEnd.
/// </summary>
public enum eDESTROYER_TYPE { DESTROY, ENTERCORE, ENDPHASE }
public enum eDEBUG_LEVEL{ NON_DEBUG_ERROR, DEBUG_ERROR, GOOGLE_ERROR, IOS_ERROR };
/// <summary>
/// INVALID is pinned to 255, so it stays apart from the sequential phase values.
/// </summary>
public enum eUI_PHASE{ TUTORIAL, HOME, PLAY, PAUSE, OVER, LOGO , INVALID = 255};
public enum eGAME_STATE { IDLE, PLAY, TUTORIAL };
public enum eBUTTON_SPACE { CANVAS, WORLD };
public enum eREWARD_TYPE { SCORE, SPECIFIC_SCORE_WITH_SPECIFIC_ITEM, VERSION, INVALID }

/// <summary>
/// INVALID is UnitGenerator's default, marking a generator whose object type was not set in the
/// inspector.
/// </summary>
public enum eOBJECT_TYPE { CROSS_UNIT, ARROW_UNIT, CIRCLE_UNIT, LASER_NEGATIVE_UNIT, LASER_POSITIVE_UNIT, SQUARE_UNIT, STINGER_UNIT,
                             DUST_UNIT, COLLISION_EFFECT, BROWNIAN_UNIT, INVALID };

public enum ePROJECTILE_GENERATOR_STATE { ON, OFF }
public enum ePROTECTOR_STATE{ STABLE, DESTROYED, RESET };
public enum eSOUND_CHANNEL { FIXED_AMBIENT, FIXED_EXPLOSION, FIXED_HIT, FIXED_NEXT, EFFECT };
public enum eTUTORIAL_TYPE { SPIN, INVALID }
public enum ePHASE_DIFFICULTY { EASY, NORMAL, HARD, EXTREME, GOD, TUTORIAL, TEST }
public enum ePHASE_END_TYPE { SCORE, TIME, INFINITY, TUTORIAL }
public enum ePHASE_STATE { READY, RUN, DONE }
public enum eRESERVED_SOUND
{
	AMBIENT,
	COMMON_CLICK,
	EQUIP,
	CLICK_ERROR,
	POPUP,
	COIN_SCATTERING,
	TOGGLE,
	START_GAME,
	END_GAME,
	EXPLOSION,
	ARROW,
	SQUARE,
	DUST,
	CIRCLE,
	CROSS,
	STINGER,
	HIT,
	NEXT
}
public enum eUNIT_STATE { IDLENESS, TRACE, ENTERCORE, DESTROYED }
public enum eUNIT_TYPE { POSITIVE, NEGATIVE };
public enum eGEN_MODE { RANDOM, SPIRAL, MULTIPLE };

public enum iAdGravity{ TOP, BOTTOM };

namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsBannerClient
	{
		// Create an instance of a banner view.
		void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position);
		
		// Load an ad on the banner view.
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
		
		void ShowBannerView();
		void HideBannerView();
		void DestroyBannerView();
	}
}

namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsInterstitialClient
	{
		// Create an instance of an interstitial.
		void CreateInterstitialAd(string adUnitId);
		
		// Load an ad of the interstitial.
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
		
		void ShowInterstitial();
		
		bool IsLoaded();

		// Clean up interstitial ad resources.
		void DestroyInterstitial();
	}
}namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}
}namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}

[Serializable]
public struct sPHASECOLOR
{
    public Color BackgroundColor;
    public Color CenterAuraColor;
    public Color CenterColor;
    public Color UnitColor;
}
