/*
 * Loads saved settings from PlayerPrefs into static fields in Awake, and saves the high score and
 * the last free gift time in encrypted form. Both encrypted values go through the
 * AESEncrypt256/AESDecrypt256 pair. Each call derives the same key and IV from the constant salt
 * and the score key, so a value written by a save method can be read back by the matching load.
 * Loading writes the high score into the GameManager instance, so that singleton must be findable
 * when Awake runs.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class CachedDataManager : Singleton<CachedDataManager> 
{
	public const string PlayerPrefsKey_Score = "cosmos-game-score";
	public const string PlayerPrefsKey_ConservingBatteryMode = "cosmos-game-conserving-battery-mode";
	public const string PlayerPrefsKey_Tutotrial = "cosmos-game-tutorial-done";
	public const string PlayerPrefsKey_RatingSuggestion = "cosmos-game-rating-suggestion";
	public const string PlayerPrefsKey_ShopNewIcon = "cosmos-game-shop-new-icon";
	public const string PlayerPrefsKey_LastFreeGiftReceivedTime = "cosmos-game-lfgrt";
	public const string PlayerPrefsKey_MusicOn = "cosmos-game-music-on";
	public const string PlayerPrefsKey_SoundOn = "cosmos-game-sound-on";

	const string salt = "SALT_KEY";

	public static bool IsConservingBatteryMode = false;
	public static bool IsTutorialDone = false;
	public static bool DoesRatingSuggested = false;
	public static string ShopNewIconInfo = string.Empty;
	public static DateTime LastFreeGiftReceivedTime = DateTime.MinValue;

	public static bool IsMusicOn = true;
	public static bool IsSoundOn = true;

	void Awake() 
	{
		// Flags are stored as ints, where 0 is false and any other value is true; music and sound
		// default to 1, so they start on when nothing is saved.
		IsConservingBatteryMode = (0 == PlayerPrefs.GetInt(PlayerPrefsKey_ConservingBatteryMode, 0) ? false : true);
		IsTutorialDone = (0 == PlayerPrefs.GetInt(PlayerPrefsKey_Tutotrial, 0) ? false : true);
		DoesRatingSuggested = (0 == PlayerPrefs.GetInt(PlayerPrefsKey_RatingSuggestion, 0) ? false : true);
		ShopNewIconInfo = PlayerPrefs.GetString(PlayerPrefsKey_ShopNewIcon, string.Empty);
		IsMusicOn = (0 == PlayerPrefs.GetInt(PlayerPrefsKey_MusicOn, 1) ? false : true);
		IsSoundOn = (0 == PlayerPrefs.GetInt(PlayerPrefsKey_SoundOn, 1) ? false : true);

		LoadHighScore();
		LoadLastFreeGiftReceivedTime();
	}

	void LoadHighScore() 
	{
		var savedScoreString = PlayerPrefs.GetString(PlayerPrefsKey_Score, string.Empty);
		if (savedScoreString == null || savedScoreString.Trim().Length == 0) {
			Singleton<GameManager>.Instance.HighScore = 0;
			return;
		}
		int savedScore = 0;
		// A failed decryption returns "0", and TryParse leaves savedScore at 0 when the text does
		// not parse, so damaged data loads as a zero high score.
		int.TryParse(AESDecrypt256(savedScoreString), out savedScore);

		Singleton<GameManager>.Instance.HighScore = savedScore;
	}

	public void SaveHighScore(int score) 
	{
		PlayerPrefs.SetString(PlayerPrefsKey_Score, AESEncrypt256(score.ToString()));
		PlayerPrefs.Save();
	}

	void LoadLastFreeGiftReceivedTime() 
	{
		var savedTimeString = PlayerPrefs.GetString(PlayerPrefsKey_LastFreeGiftReceivedTime, string.Empty);
		// When nothing is saved, the field keeps DateTime.MinValue.
		if (savedTimeString == null || savedTimeString.Trim().Length == 0)
			return;

		// Parsed in the invariant culture it was saved in, so a change of locale reads it the same.
		LastFreeGiftReceivedTime = DateTime.Parse(AESDecrypt256(savedTimeString), CultureInfo.InvariantCulture);
	}

	public void SaveLastFreeGiftReceivedTime() 
	{
		LastFreeGiftReceivedTime = DateTime.Now;
		// Local time is stored as text in the invariant culture's format, and
		// LoadLastFreeGiftReceivedTime parses it back the same way.
		PlayerPrefs.SetString(PlayerPrefsKey_LastFreeGiftReceivedTime, AESEncrypt256(LastFreeGiftReceivedTime.ToString(CultureInfo.InvariantCulture)));
		PlayerPrefs.Save();
	}

	string AESEncrypt256(string text) 
	{
		var rm = new RijndaelManaged();
		// The text is encoded as UTF-16, two bytes per char, to match the Unicode decode in
		// AESDecrypt256.
		var msgBytes = Encoding.Unicode.GetBytes(text);
		// The salt bytes are the length of salt, written in decimal, followed by the score key;
		// the decrypt side builds them the same way, so changing either makes stored values
		// unreadable.
		var saltBytes = Encoding.ASCII.GetBytes(salt.Length.ToString() + PlayerPrefsKey_Score);
		var key = new Rfc2898DeriveBytes(salt, saltBytes);

		// The first 32 derived bytes become the 256-bit key and the next 16 become the 128-bit IV,
		// so these two GetBytes calls must stay in the same order as in the decryptor.
		var encryptor = rm.CreateEncryptor(key.GetBytes(256 / 8), key.GetBytes(128 / 8));
		var memoryStream = new MemoryStream();
		var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
		cryptoStream.Write(msgBytes, 0, msgBytes.Length);
		cryptoStream.FlushFinalBlock();
		var encryptBytes = memoryStream.ToArray();
		memoryStream.Close();
		cryptoStream.Close();

		return Convert.ToBase64String(encryptBytes);
	}

	string AESDecrypt256(string encrypted) 
	{
		try {
			var rm = new RijndaelManaged();
			var encryptedBytes = Convert.FromBase64String(encrypted);
			var saltBytes = Encoding.ASCII.GetBytes(salt.Length.ToString() + PlayerPrefsKey_Score);
			var key = new Rfc2898DeriveBytes(salt, saltBytes);

			var decryptor = rm.CreateDecryptor(key.GetBytes(256 / 8), key.GetBytes(128 / 8));
			var memoryStream = new MemoryStream(encryptedBytes);
			var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
			// The buffer is sized to the ciphertext, which is always at least the plaintext
			// length; one Read may return only part of it, so reading goes on to the end.
			var decryptBytes = new byte[encryptedBytes.Length];
			var readCount = cryptoStream.ReadAtLeast(decryptBytes, decryptBytes.Length, false);
			memoryStream.Close();
			cryptoStream.Close();

			return Encoding.Unicode.GetString(decryptBytes, 0, readCount);
		} catch (Exception) {
			return "0";
		}

	}
}
