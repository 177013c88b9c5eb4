using UnityEngine;

/// <summary>
/// Shows or hides the menu's gift (AD) button; once hidden, the button comes back after waitTime
/// seconds. The choice is kept in PlayerPrefs like UIManager keeps the music setting.
/// </summary>
public class TimeManager : MonoBehaviour {

	public static TimeManager instance;

	public GameObject ADButton;
	public float waitTime;

	[HideInInspector]
	public int isShowADButton;
	private float calTime;

	void Awake() {
		instance = this;
		GetIsShowADButton();
	}

	void Update () {
		if(isShowADButton == 1)
			return;
		calTime += Time.deltaTime;
		if(calTime >= waitTime)
			SetIsShowADButton(1);
	}

	public void SetIsShowADButton(int i) {
		isShowADButton = i;
		calTime = 0;
		SaveIsShowADButton();
		ADButton.SetActive(isShowADButton == 1);
	}

	private void GetIsShowADButton() {
		if(PlayerPrefs.HasKey ("ISSHOWADBUTTON"))
			isShowADButton = PlayerPrefs.GetInt("ISSHOWADBUTTON");
		else
			isShowADButton = 1;
		ADButton.SetActive(isShowADButton == 1);
	}

	private void SaveIsShowADButton() {
		PlayerPrefs.SetInt ("ISSHOWADBUTTON", isShowADButton);
	}
}
