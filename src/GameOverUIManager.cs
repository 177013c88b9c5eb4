/*
 * Game-over screen for the player's CarContrllerTwo. When it is enabled and the player has
 * revivals left, it offers revival. Otherwise it shows an interstitial through SDK_Manager, the
 * final prompt and the stored best record. Revival by ad or by spending a revival coin calls
 * player.Revival, switches the music back and restores the game UI. Playing again and returning to
 * the menu both submit the score through SetBestScore first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIManager : MonoBehaviour
{
    public GameObject revivalPrompt;
    public GameObject gameOverPrompt;
    public GameObject UnlessRevivalCoinsToast;
    public Text ScoreText;
    public Text HistoryRecordText;
    public CarContrllerTwo player;

    private void OnEnable()
    {
      
        UIManager.Instance.ContrlBGM(-1);
        // Revivals remaining decide whether the player first sees the revival choice or goes
        // straight to the final result.
        if (player.revivalNumber>0)
        {
            UIManager.Instance.ContrlBGM(-1);
            UIManager.Instance.EnableUI(revivalPrompt);
            UIManager.Instance.DisableUI(gameOverPrompt);
            UIManager.Instance.DisableUI(UnlessRevivalCoinsToast);
        }
        else
        {
            SDK_Manager.instance.ShowInsert();
            UIManager.Instance.ContrlBGM(-1);
            UIManager.Instance.EnableUI(gameOverPrompt);
            UIManager.Instance.DisableUI(revivalPrompt);
            UIManager.Instance.DisableUI(UnlessRevivalCoinsToast);
            SetHistoryRecord();
        }
           
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The shown score is refreshed every frame and rounded to a whole number.
        ScoreText.text = Mathf.Round(player.score).ToString();
    }

    private void SetHistoryRecord()
    {
        HistoryRecordText.text = DataManager.Instance.ReturnHistoryRecord().ToString();
    }

    //看广告重生按钮
    public void OnADRevivalButtonClick()
    {
        SDK_Manager.instance.ShowNative();
        player.Revival();
        UIManager.Instance.ContrlBGM(1);
        UIManager.Instance.SetGameUI(UIManager.Instance.UseBG);
    }

    //输入重生币重生按钮
    public void OnRevivalCoinsRevivalButtonClick()
    {
        // ReduceRevivalCoins reports whether a coin was spent. If none was spent, a one-second
        // toast is shown and the player stays on this screen.
        if (DataManager.Instance.ReduceRevivalCoins())
        {
            player.Revival();
            UIManager.Instance.ContrlBGM(1);
            UIManager.Instance.SetGameUI(UIManager.Instance.UseBG);
        }
        else
        {
            StartCoroutine(ShowUnlessRevivalCoinsToast());
        }
    }

    IEnumerator ShowUnlessRevivalCoinsToast()
    {
        UnlessRevivalCoinsToast.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        UnlessRevivalCoinsToast.SetActive(false);
    }

    /// <summary>
    /// Declining revival moves on to the final prompt. This is the point where
    /// GameStatusManager.GameOver is called.
    /// </summary>
    public void OnCloseButtonClick()
    {
        UIManager.Instance.ContrlBGM(-1);
        UIManager.Instance.EnableUI(gameOverPrompt);
        UIManager.Instance.DisableUI(revivalPrompt);
        GameStatusManager.Instance.GameOver();
        SDK_Manager.instance.ShowInsert();
        SetHistoryRecord();
    }

    public void OnAgainButtonClick()
    {
        DataManager.Instance.SetBestScore(player.score);
        // The state is forced to PAUSE before StartGame, so the new run waits for the start
        // button.
        GameStatusManager.Instance.gamestate = GameStatusManager.GameState.PAUSE;
        GameStatusManager.Instance.StartGame();
        UIManager.Instance.SetGameUI(-1);
    }

    public void OnReturnMenuButtonClick()
    {
        DataManager.Instance.SetBestScore(player.score);
        SDK_Manager.instance.CloseBanner();
        UIManager.Instance.SetMenuUI();
    }
}
