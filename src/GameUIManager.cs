/*
 * In-game HUD. On enable it shows the intro prompt and start button and hides the play panel. The
 * drag hint slider is shown only on the first entry of a new game. The start button shows the play
 * panel, makes the player invincible after a revival, and sets the state to GAME. While in GAME,
 * Update mirrors the score and TriggerContrller's combo each frame, and flashes a banner at combos
 * 2 and 5, each at most once per streak.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameUIManager : MonoBehaviour
{
    public TriggerContrller trigger;
    public GameObject propmtSlider;
    public GameObject startButton;
    public GameObject IntroducePrompt;
    public GameObject InGame;
    public Text ScoreText;
    public Text ComboText;
    public Text AddScoreText;
    public Image ComboTileImage;
    public Sprite comboTileGreatImage;
    public Sprite comboExcelentImage;
    private bool GreatShowed;
    private bool ExShowed;
     public GameObject ComboPanel;

    private CarContrllerTwo player;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
    }

    private void OnEnable()
    {
        UIManager.Instance.EnableUI(IntroducePrompt);
        UIManager.Instance.DisableUI(InGame);
        if(GameStatusManager.Instance.isNewGame)
        {
            // The flag is cleared here, so later entries, such as after a revival, skip the hint
            // slider.
            GameStatusManager.Instance.isNewGame = false;
            UIManager.Instance.EnableUI(propmtSlider);
        }
        else
        {
            UIManager.Instance.DisableUI(propmtSlider);
        }
        UIManager.Instance.EnableUI(startButton);
    }

    // Update is called once per frame
    void Update()
    {    
        if (GameStatusManager.Instance.gamestate == GameStatusManager.GameState.GAME)
        {
            ScoreText.text = Mathf.Round(player.score).ToString();
            if (trigger.ReturnCombo() > 0)
            {
                ComboPanel.SetActive(true);
                ComboText.text = "x" + trigger.ReturnCombo().ToString();
                // A combo of 3 shows "x3" and "+ 300", the amount TriggerContrller adds for that
                // hit.
                AddScoreText.text = "+ " + (trigger.ReturnCombo() * 100).ToString();
            }
            else
            {
                ComboPanel.SetActive(false);
                ComboTileImage.gameObject.SetActive(false);
                // These flags are reset only when the combo falls to 0, so each banner can show
                // again in the next streak.
                GreatShowed = false;
                ExShowed = false;
            }
               
            // Only exact values 2 and 5 trigger a banner, so the >= 5 branch below acts only at 5.
            if(trigger.ReturnCombo()==2||trigger.ReturnCombo()==5)
            {
                if(!ComboTileImage.IsActive())
                {
                    if ((trigger.ReturnCombo() == 2 && !GreatShowed)||(trigger.ReturnCombo()==5&&!ExShowed))
                    {
                        ComboTileImage.color = new Color(255, 255, 255, 255);
                        ComboTileImage.gameObject.SetActive(true);

                    }  
                }
                if (trigger.ReturnCombo() == 2)
                {
                    GreatShowed = true;
                    ComboTileImage.sprite = comboTileGreatImage;
                }
                    
                if (trigger.ReturnCombo() >= 5)
                {
                    ExShowed = true;
                    ComboTileImage.sprite = comboExcelentImage;
                }
                    
                // A new hide coroutine starts every frame the combo stays at 2 or 5, and each one
                // hides the tile a second later.
                StartCoroutine(DelayHideTile());
                   
            }
        }      
    }

    IEnumerator DelayHideTile()
    {
        yield return new WaitForSeconds(1f);
        if (ComboTileImage.IsActive())
        {
            ComboTileImage.gameObject.SetActive(false);
        }

    }
    public void OnStartButtonClick()
    {
        UIManager.Instance.DisableUI(IntroducePrompt);
        UIManager.Instance.EnableUI(InGame);
        if(GameStatusManager.Instance.isRevival)
        {
            player.Invincible();
        }
        GameStatusManager.Instance.gamestate = GameStatusManager.GameState.GAME;
    }


}
