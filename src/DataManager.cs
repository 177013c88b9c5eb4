/*
 * Singleton, created on first access, that holds the best score and the revival coin count; both
 * are loaded from PlayerPrefs at creation, written back on each change and read as 0 when missing.
 */
using UnityEngine;
using UnityEngine.UI;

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

	private float historyRecord;
	private int revivalCoins;

	private string historyRecordPlayerPrefsKey = "HISTROYRECORD";
	private string revivalCoinsPlayerPrefsKey = "REVIVALCOINS";

	public DataManager() {
		GetHistoryRecord ();
		GetRevivalCoins ();
	}

	private void GetHistoryRecord() {
		if(PlayerPrefs.HasKey(historyRecordPlayerPrefsKey)) {
			historyRecord = PlayerPrefs.GetFloat(historyRecordPlayerPrefsKey);
		}else {
			historyRecord = 0;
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

	private void SaveHistoryRecord() {
		PlayerPrefs.SetFloat (historyRecordPlayerPrefsKey, historyRecord);
	}

	//set

	public void SetBestScore(float score) {
		// The comparison uses the unrounded score, so 120.4 over a record of 120 saves 120, and
		// 123.6 saves 124.
		if(score > historyRecord) {
			historyRecord = Mathf.Round(score);
			SaveHistoryRecord();
		}
	}

	//return
	public float ReturnHistoryRecord() {
		return historyRecord;
	}

	public int ReturnRevivalCoins() {
		return revivalCoins;
	}

	public bool ReduceRevivalCoins() {
		// With no coins it returns false and writes nothing.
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
