/*
 * Fills in the level-complete window and handles leaving it. SetWindow stores the level's star,
 * carrot, chick and coin counts, shows them and starts a staggered star animation, while a
 * coroutine started in Start enables the double-carrots ad button once a rewarded ad is loaded.
 * Home and NextLevel write the results into SavingScript: the best star count is kept, chicks are
 * added to the queue and the completed-level count is raised. They then save and load either scene
 * 2 or the next level's scene. Restart saves and reloads the current level's scene, and all three
 * exits show an interstitial ad first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class Level_UI_Window_Victory : MonoBehaviour
{
    #region Instance
    static Level_UI_Window_Victory instance = null;

    public static Level_UI_Window_Victory Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    private SavingScript savingScript;
    private LoadingScreenControlller loadingScreenControlller;

    private ADSController adsController;

    [SerializeField] private GameObject star_l; 
    [SerializeField] private GameObject star_m; 
    [SerializeField] private GameObject star_r;
    [SerializeField] private Button x2ADButton;

    private Animator star_l_anim;
    private Animator star_m_anim;
    private Animator star_r_anim;

    /// <summary>
    /// Set by SetWindow; Home and NextLevel read starsCollected and chicksCollected, and
    /// carrotsCollected is used only for the doubled display.
    /// </summary>
    private int starsCollected; 
    private int coinsCollected; 
    private int carrotsCollected; 
    private int chicksCollected;

    [Header("Texts")]
    [SerializeField] private TextMeshProUGUI text_carrots;
    [SerializeField] private TextMeshProUGUI text_chicks;
    [SerializeField] private TextMeshProUGUI text_coins;

 
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        savingScript = SavingScript.instance;
        loadingScreenControlller = FindObjectOfType<LoadingScreenControlller>();
        
        star_l_anim = star_l.GetComponent<Animator>();
        star_r_anim = star_r.GetComponent<Animator>();
        star_m_anim = star_m.GetComponent<Animator>();

        // Started once per window, so the ad button's state is tracked from the start of the
        // scene.
        StartCoroutine(ADButtonVisibility());
    }

    /// <summary>
    /// stars is expected to be 1 to 3; any other value still shows the counts but fills no star.
    /// </summary>
    public void SetWindow(int stars,int carrots, int chicks , int coins)
    {
        starsCollected = stars;
        carrotsCollected = carrots;
        chicksCollected = chicks;
        coinsCollected = coins;

        StartCoroutine(FillStars(stars));

        text_carrots.text = "+" + carrots.ToString() + "<sprite=2>"; 
        text_coins.text ="+" + coins.ToString() + "<sprite=0>"; 
        text_chicks.text = "+" + chicks.ToString() + "<sprite=1>";

        Debug.Log("STARS: " + stars);
        Debug.Log("COINS: " + coins);
        Debug.Log("CHICKS: " + chicks);
        Debug.Log("CARROTS: " + carrots);
    }

    public void UpdateWindowX2Carrots()
    {
        // The reward is given once: the button is no longer interactable after it.
        carrotsCollected = carrotsCollected * 2;
        text_carrots.text = "<color=#FFCE3B>+" + carrotsCollected.ToString() + "</color><sprite=2>";
        x2ADButton.interactable = false;
    }

    IEnumerator FillStars(int stars)
    {
        // One WaitForSeconds object is reused for every 0.6 s pause.
        var wait = new WaitForSeconds(0.6f);

        yield return wait;

        // Stars fill left, then right, then the big middle one, 0.6 s apart, each with a sound.
        // For 2 stars that is a 0.6 s wait, left, another 0.6 s, then right.
        switch (stars)
        {
            case 1:
                SoundManager.Instance.StarsFillUpSound();
                star_l_anim.Play("ui_star_int_small_fill");
                break;
            case 2:
                SoundManager.Instance.StarsFillUpSound();
                star_l_anim.Play("ui_star_int_small_fill");
                yield return wait; 
                SoundManager.Instance.StarsFillUpSound();
                star_r_anim.Play("ui_star_int_small_fill");
                break;
            case 3:
                SoundManager.Instance.StarsFillUpSound();
                star_l_anim.Play("ui_star_int_small_fill");
                yield return wait; 
                SoundManager.Instance.StarsFillUpSound();
                star_r_anim.Play("ui_star_int_small_fill");
                yield return wait;
                SoundManager.Instance.StarsFillUpSound();
                star_m_anim.Play("ui_star_int_big_fill");    
                break;
        }
        
    }

    public void Restart()
    {
        // Restart saves but records no stars, chicks or completed levels. The scene index is
        // targetLvl plus 3, so a targetLvl of 4 loads scene 7.
        savingScript.SaveAllData();
        ADSController.Instance.ShowInterStitial();
        loadingScreenControlller.StartLoading(savingScript.targetLvl + 3, true);
    }

    public void X2CarrotsbyAD()
    {
        ADSController.Instance.ShowRewardedVideo("rewarded_double_carrots");
    }

    public void Home()
    {
        ADSController.Instance.ShowInterStitial();
        // Keeps the best result: a stored 3 with 2 earned leaves 3.
        if (savingScript.starsCollected[savingScript.targetLvl] < starsCollected)
        {
            savingScript.starsCollected[savingScript.targetLvl] = starsCollected;
        }
        savingScript.chicksInQueue += chicksCollected;

        // completedLvls only grows: finishing level 5 raises it to at least 6 and never lowers it.
        if (savingScript.completedLvls < Camera.main.GetComponent<Level_Manager>().levelNumber + 1)
        {
            savingScript.completedLvls = Camera.main.GetComponent<Level_Manager>().levelNumber + 1;
        }

        // Marks the map as opened after a victory rather than from idle, and saves before loading
        // scene 2.
        savingScript.openMapFromIdle = false;
        savingScript.openMapAfterVictory = true;
        savingScript.SaveAllData();
        loadingScreenControlller.StartLoading(2, true);
    }

    public void NextLevel()
    {
        ADSController.Instance.ShowInterStitial();
        if (savingScript.starsCollected[savingScript.targetLvl] < starsCollected)
        {
            savingScript.starsCollected[savingScript.targetLvl] = starsCollected;
        }
        savingScript.chicksInQueue += chicksCollected;

        if (savingScript.completedLvls < Camera.main.GetComponent<Level_Manager>().levelNumber + 1)
        {
            savingScript.completedLvls = Camera.main.GetComponent<Level_Manager>().levelNumber + 1;
        }

        // At each listed level number, when the paired unlockedLocks entry is still 0, and always
        // at level 50, the player is sent to scene 2 instead of the next level.
        if ((Level_Manager.Instance.levelNumber == 2 && savingScript.unlockedLocks[1] == 0) ||
            (Level_Manager.Instance.levelNumber == 9 && savingScript.unlockedLocks[2] == 0) ||
            (Level_Manager.Instance.levelNumber == 16 && savingScript.unlockedLocks[3] == 0) ||
            (Level_Manager.Instance.levelNumber == 24 && savingScript.unlockedLocks[4] == 0) ||
            (Level_Manager.Instance.levelNumber == 32 && savingScript.unlockedLocks[5] == 0) ||
            (Level_Manager.Instance.levelNumber == 41 && savingScript.unlockedLocks[6] == 0) || Level_Manager.Instance.levelNumber == 50)
        {
            savingScript.SaveAllData();
            loadingScreenControlller.StartLoading(2, true);
        }
        else
        {
            // Otherwise both level counters advance after the save, and the next level is loaded
            // at actualPlayingLvl plus 3; for example, 4 becomes 5 and loads scene 8.
            savingScript.openMapFromIdle = false;
            savingScript.SaveAllData();
            savingScript.actualPlayingLvl++;
            savingScript.targetLvl++;
            loadingScreenControlller.StartLoading(savingScript.actualPlayingLvl + 3, true);
        }
    }

    /// <summary>
    /// Polls every 0.5 s. The first time any rewarded ad is loaded, it enables the button and ends,
    /// and it never disables the button afterwards. If no ad ever loads, it keeps polling as long
    /// as the object lives.
    /// </summary>
    IEnumerator ADButtonVisibility()
    {
        var wait = new WaitForSeconds(0.5f);

        // ADSController.Instance is cached on the first run and reused by every later check.
        if (adsController == null)
        {
            adsController = ADSController.Instance;
        }

        while (true)
        {
            if (adsController.IsAnyRewardedLoaded())
            {
                x2ADButton.interactable = true;
                yield break;
            }
            else
            {
                x2ADButton.interactable = false;
            }

            yield return wait;
        }
    }
}
