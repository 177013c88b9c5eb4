/*
 * Scene-wide singleton that switches among menu, game and game-over panels and owns the background
 * music. Showing the menu also sets the game state to MENU. Entering the game picks one of two
 * looks, setting light angle, intensity and background texture, unless a revival passes the
 * background to keep. The music setting is stored in PlayerPrefs as 1 for on and checked before
 * music calls play or pause it.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

	public static UIManager Instance;

	public Light light;
	public GameObject MenuUI;
	public GameObject GameUI;
	public GameObject GameOverUI;

	public Material BackGroundImage;
	public Texture[] BGList;
	public int UseBG;

	[HideInInspector]
	public int isOpenBGM;
	private AudioSource bgm;

	void Awake() {
		Instance = this;
		bgm = GetComponent<AudioSource>();
		GetIsOpenBGM();
	}

	void Start () {
		SetMenuUI();
	}
	
	void Update () {
	
	}

	public void SetMenuUI () {
		GameStatusManager.Instance.gamestate = GameStatusManager.GameState.MENU;
        GetBGM();
		EnableUI(MenuUI);
		DisableUI(GameUI);
		DisableUI(GameOverUI);
	}
	//置入游戏场景 切换material来显示不同的场景 
	public void SetGameUI(int revivalBG = -1) {
		// val runs 0 to 19: 0 to 10 picks background 0, and 11 to 19 picks background 1.
		int val = Random.Range(0,20);
		int bg = revivalBG;
		if(val <= 10 && revivalBG == -1) {
			light.transform.rotation = new Quaternion(0.4f,-0.2f,0.1f,0.9f);
			light.intensity = 1.0f;
			bg = 0;
		}
		if(val > 10 && revivalBG == -1) {
			light.transform.rotation = new Quaternion(0.1f, -0.1f, 0.1f, 1.0f);
			light.intensity = 0.5f;
			bg = 1;
		}
		UseBG = bg;
		// Any revivalBG other than -1 skips both looks and is used directly as the BGList index.
		BackGroundImage.mainTexture = BGList[bg];
        GetBGM();

        DisableUI(MenuUI);
		EnableUI(GameUI);
		DisableUI(GameOverUI);
	}

	public void SetGameOverUI() {
        ContrlBGM(0);
        DisableUI(MenuUI);
		DisableUI(GameUI);
		EnableUI(GameOverUI);
	}

	public void DisableUI(GameObject gameObject) {
		gameObject.SetActive(false);
	}

	public void EnableUI(GameObject gameObject) {
		gameObject.SetActive(true);
	}

	public bool ReturnIsOpenBGM() {
		if(isOpenBGM == 1)
			return true;
		return false;
	}

	public void SetIsOpenBGM(int i) {
		isOpenBGM = i;
		SaveIsOpenBGM();
		if(isOpenBGM == 1)
			GetBGM();
		else
			bgm.Stop();
	}

	private void GetIsOpenBGM() {
		// A missing key means music on, and it is written back at once.
		if(PlayerPrefs.HasKey ("ISOPENBGM"))
			isOpenBGM = PlayerPrefs.GetInt("ISOPENBGM");
		else
			isOpenBGM = 1;
		SaveIsOpenBGM();
	}

	private void SaveIsOpenBGM() {
		PlayerPrefs.SetInt ("ISOPENBGM", isOpenBGM);
	}

	public void GetBGM() {
		if(isOpenBGM != 1)
			return;
		bgm.Play();
	}

	public void ContrlBGM(int i) {
		// -1 stops, 0 pauses and 1 resumes the music; other values and music-off do nothing.
		if(isOpenBGM != 1)
			return;
		switch(i) {
		case -1:
			bgm.Stop();
			break;
		case 0:
			bgm.Pause();
			break;
		case 1:
			bgm.UnPause();
			break;
		default:
			break;
		}
	}
}
