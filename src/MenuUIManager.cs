/*
 * Main menu controller, reachable through the static Instance set in Awake. Each enable restores
 * the background, syncs the audio icon with the music setting, and hides the ad and revival
 * panels. It also shows the how-to-play panel only on the first launch, tracked in PlayerPrefs
 * under "ISFIRSTOPEN". Update shows the revival-coin count, forwards Escape to SDK_Manager, and
 * closes the revival hint on any press. The buttons start a new game, open panels, grant two
 * revival coins after an ad, and toggle the music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuUIManager : MonoBehaviour
{
    public static MenuUIManager Instance;
    public GameObject MenuBG;
    public GameObject IntroduceHowToPlayPanel;
    public GameObject revivalPanel;
    public GameObject ADPanel;
    public Text RevivalCoinsNumberText;
    public Image audioButton;
    public Sprite openAudio;
    public Sprite closeAudio;
   
    /// <summary>
    /// 1 means first launch, and a missing key also counts as 1.
    /// </summary>
    private int isFirstTimeOpen;

    private void Awake()
    {
        Instance = this;
    }
    
    private void OnEnable()
    {
        GetIsFirstOpen();
        SetAudioButton();
        if(!MenuBG.activeSelf)
        {
            UIManager.Instance.EnableUI(MenuBG);
        }
   
         if (isFirstTimeOpen==1)
         {
            // Storing 0 makes every later open skip the intro panel.
            isFirstTimeOpen = 0;
            SetIsFirstOpen();
             UIManager.Instance.EnableUI(IntroduceHowToPlayPanel);
         }
         else
         {
            UIManager.Instance.DisableUI(IntroduceHowToPlayPanel);
         }
            
        UIManager.Instance.DisableUI(ADPanel);
        UIManager.Instance.DisableUI(revivalPanel);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        RevivalCoinsNumberText.text = DataManager.Instance.ReturnRevivalCoins().ToString();
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SDK_Manager.instance.OnPressBack();
        }
        // Any held press closes the revival hint early; otherwise DelayHideRevivalPanel closes it
        // after 5 seconds.
        if(Input.GetMouseButton(0)&&revivalPanel.activeSelf)
        {
            UIManager.Instance.DisableUI(revivalPanel);
        }
    }
    //获取游戏是否初次打开
    private void GetIsFirstOpen()
    {
        if(PlayerPrefs.HasKey("ISFIRSTOPEN"))
        {
            isFirstTimeOpen = PlayerPrefs.GetInt("ISFIRSTOPEN");
        }
        else
        {
            isFirstTimeOpen = 1;
        }
    }
    //设置游戏非初次打开
    private void SetIsFirstOpen()
    {
        PlayerPrefs.SetInt("ISFIRSTOPEN", isFirstTimeOpen);
    }

    public void OnStartButtonClick()
    {
        // These flags must be set before StartGame. isNewGame makes the game HUD show the drag
        // hint, and isRevival false means no invincibility at start.
        GameStatusManager.Instance.isNewGame = true;
        GameStatusManager.Instance.isRevival = false;
        GameStatusManager.Instance.gamestate = GameStatusManager.GameState.PAUSE;
        GameStatusManager.Instance.StartGame();
        UIManager.Instance.SetGameUI(-1);
    }
    public void OnIntroduceButtonClick()
    {
        UIManager.Instance.EnableUI(IntroduceHowToPlayPanel);
    }

    public void OnADCloseButtonClick()
    {
        UIManager.Instance.DisableUI(ADPanel);
    }

    //广告奖励兑换按钮
    public void OnGiftButtonClick()
    {
        UIManager.Instance.EnableUI(ADPanel);
    }

    //广告奖励兑换按钮实现
    public void OnADAddRevivalCoinButtonClick()
    {
        SDK_Manager.instance.ShowNativeHall();
        // The ad reward is two revival coins, and the ad button state is then set through
        // TimeManager.
        DataManager.Instance.AddRevivalCoins(2);
        TimeManager.instance.SetIsShowADButton(0);
        UIManager.Instance.DisableUI(ADPanel);
    }

    //输入重生币获得方法按钮
    public void OnRevivalCoinsPromptButtonClick()
    {
        StartCoroutine(DelayHideRevivalPanel());   
    }

    IEnumerator DelayHideRevivalPanel()
    {
        UIManager.Instance.EnableUI(revivalPanel);
        yield return new WaitForSeconds(5f);
        UIManager.Instance.DisableUI(revivalPanel);
    }

    //设置静音按钮，需动态设置图片为喇叭
    public void OnAudioButtonClick()
    {
        // The icon is switched to the state being entered: pressing while music is on shows the
        // closed icon and turns the music off.
        if(UIManager.Instance.ReturnIsOpenBGM())
        {
            audioButton.sprite = closeAudio;
            UIManager.Instance.SetIsOpenBGM(0);
        }
        else
        {
            audioButton.sprite = openAudio;
            UIManager.Instance.SetIsOpenBGM(1);
        }
            
    }

    public void OnIntroduceCloseButtonClick()
    {
        UIManager.Instance.DisableUI(IntroduceHowToPlayPanel);
    }


    //根据背景音乐开关设置声音按钮图片
    private void SetAudioButton()
    {
        // Keeps the icon consistent with the stored music setting each time the menu opens.
        if (UIManager.Instance.ReturnIsOpenBGM())
            audioButton.sprite = openAudio;
        else
            audioButton.sprite = closeAudio;
    }
}
