using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lazy singleton; the saved record and coins load from PlayerPrefs on first use.
/// </summary>
public class DataManager  {
	private static DataManager instance;
	public static DataManager Instance
	{
		get
		{
			if (instance == null) {
				instance = new DataManager ();
			}
			return instance;
		}

	}

	private float histroyRecord;
	private int revivalCoins;

	private string histroyRecordPlayerPrefabsKeys = "HISTROYRECORD";
	private string revivalCoinsPlayerPrefsKey = "REVIVALCOINS";

	public DataManager() {
		GetHistroyRecord ();
		GetRevivalCoins ();
	}

	private void GetHistroyRecord() {
		if(PlayerPrefs.HasKey(histroyRecordPlayerPrefabsKeys)) {
			histroyRecord = PlayerPrefs.GetFloat(histroyRecordPlayerPrefabsKeys);
		}else {
			histroyRecord = 0;
		}
	}

	private void GetRevivalCoins() {
		if(PlayerPrefs.HasKey(revivalCoinsPlayerPrefsKey)) {
			revivalCoins = PlayerPrefs.GetInt(revivalCoinsPlayerPrefsKey);
		}else {
			revivalCoins = 0;
		}
	}

	private void SaveRevivalCoins() {
		PlayerPrefs.SetInt (revivalCoinsPlayerPrefsKey, revivalCoins);
	}

	private void SaveHistroyRecord() {
		PlayerPrefs.SetFloat (histroyRecordPlayerPrefabsKeys, histroyRecord);
	}

	//set

	public void SetBestScore(float score) {
		if(score > histroyRecord) {
			// Only a better score is kept, rounded, for example 812.6 is stored as 813.
			histroyRecord = Mathf.Round(score);
			SaveHistroyRecord();
		}
	}

	//return
	public float ReturnHistoryRecord() {
		return histroyRecord;
	}

	public int ReturnRevivalCoins() {
		return revivalCoins;
	}

	/// <summary>
	/// Returns false and changes nothing when no coins are left, so the caller must check before
	/// reviving.
	/// </summary>
	public bool ReduceRevivalCoins() {
		if(revivalCoins > 0) {
			revivalCoins --;
			SaveRevivalCoins();
			return true;
		}
		return false;
	}

	public void AddRevivalCoins(int number) {
		revivalCoins += number;
		SaveRevivalCoins ();
	}
}
