/*
 * Shows the level's collectible counts and a three-star panel. Each panel slides in when something
 * is collected and slides out after a short idle time. The Add methods raise the per-level
 * counters and, for carrots and coins, the saved totals on SavingScript, then refresh the text and
 * arm a two-second timer. Update counts those timers down and plays the hide animation once when
 * one runs out, while the Hided flags stop show and hide from replaying. SavingScript is fetched
 * in Start, so the Add methods need Start to have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Level_HUD : MonoBehaviour
{
    private static Level_HUD instance = null;
    public static Level_HUD Instance { get { return instance; } }

    SavingScript savingScript;

    [SerializeField] GameObject panel_stars;
    [SerializeField] GameObject panel_texts;

    [SerializeField] GameObject star_l;
    [SerializeField] GameObject star_m;
    [SerializeField] GameObject star_r;

    Animator panel_stars_anim;
    Animator panel_texts_anim;

    Animator star_l_anim;
    Animator star_m_anim;
    Animator star_r_anim;

    [Header("Texts")]
    [SerializeField] TextMeshProUGUI text_carrots;
    [SerializeField] TextMeshProUGUI text_coins;
    [SerializeField] TextMeshProUGUI text_chicks;

    [Header("Collectibles")]
    public int stars;
    public int coins;
    public int carrots;
    public int chicks;

    float starsPanelTimer;
    float textsPanelTimer;
    bool starsPanelHided = true;
    bool textsPanelHided = true;

    private void Awake()
    {
        instance = this;

        panel_stars_anim = panel_stars.GetComponent<Animator>();
        panel_texts_anim = panel_texts.GetComponent<Animator>();

        star_l_anim = star_l.GetComponent<Animator>();
        star_r_anim = star_r.GetComponent<Animator>();
        star_m_anim = star_m.GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        savingScript = SavingScript.instance;
        UpdateAllTexts();
    }

    // Update is called once per frame
    void Update()
    {
        // The flag check makes the hide animation play only on the first frame after the timer
        // runs out, not on every later frame.
        if (starsPanelTimer > 0)
            starsPanelTimer -= Time.deltaTime;
        else if (!starsPanelHided)
            HideStarsPanel();

        if (textsPanelTimer > 0)
            textsPanelTimer -= Time.deltaTime;
        else if (!textsPanelHided)
            HideTextsPanel();
    }

    /// <summary>
    /// Zeroing the timer makes the next Update hide the texts panel if it is showing.
    /// </summary>
    public void ResetTextsTimer()
    {
        textsPanelTimer = 0;
    }

    public void AddStar()
    {
        stars++;

        if (starsPanelHided)
            ShowStarsPanel();

        // Stars one to three fill the left, right and then middle star; a fourth or later star is
        // only counted.
        if (stars == 1)
            StartCoroutine(FillStar(0));
        else if (stars == 2)
            StartCoroutine(FillStar(1));
        else if (stars == 3)
            StartCoroutine(FillStar(2));
    }

    void ShowStarsPanel()
    {
        starsPanelHided = false;
        panel_stars_anim.Play("ui_starsPanel_Show");
    }

    IEnumerator FillStar(int number)
    {
        WaitForSeconds wait = new WaitForSeconds(1.0f);
        // This line runs before the first yield, so it takes effect inside AddStar itself: the
        // panel then stays for at least two seconds, and the fill plays after one.
        starsPanelTimer = 2;

        yield return wait;

        switch (number)
        {
            case 0:
                star_l_anim.Play("ui_star_small_fill");
                break;

            case 1:
                star_r_anim.Play("ui_star_small_fill");
                break;

            case 2:
                star_m_anim.Play("ui_star_big_fill");
                break;
        }
    }

    public void HideStarsPanel()
    {
        starsPanelHided = true;
        panel_stars_anim.Play("ui_starsPanel_Hide");
    }

    public void AddCarrot()
    {
        // With the doubler owned (flag 1), each carrot counts twice, so a saved total of 10
        // becomes 12 and the level count rises by 2.
        if (savingScript.carrotDoubler_iap == 1)
        {
            savingScript.carrots += 2;
            carrots += 2;
        }
        else
        {
            savingScript.carrots++;
            carrots++;
        }

        UpdateCarrotsText();

        textsPanelTimer = 2.0f;
        
        if (textsPanelHided)
            ShowTextsPanel();
    }

    public void AddCoin()
    {
        savingScript.coins++;
        coins++;
        UpdateCoinsText();

        textsPanelTimer = 2.0f;

        if (textsPanelHided)
            ShowTextsPanel();
    }

    public void AddChick()
    {
        chicks++;
        UpdateChicksText();
    }

    public void ShowTextsPanel()
    {
        textsPanelHided = false;
        panel_texts_anim.Play("ui_panelTexts_Show");
    }

    public void HideTextsPanel()
    {
        textsPanelHided = true;
        panel_texts_anim.Play("ui_panelTexts_Hide");
    }

    void UpdateCarrotsText()
    {
        // This shows the saved total, not this level's count; the sprite tag appends an inline
        // TextMesh Pro sprite.
        text_carrots.text = savingScript.carrots.ToString() + "<sprite=2>";
    }

    void UpdateCoinsText()
    {
        text_coins.text = savingScript.coins.ToString() + "<sprite=0>";
    }

    void UpdateChicksText()
    {
        // Chicks show only this level's count, since none is kept on SavingScript.
        text_chicks.text = chicks.ToString() + "<sprite=1>";
    }

    void UpdateAllTexts()
    {
        // Only carrots and coins are set here; the chicks text keeps its authored value until the
        // first AddChick.
        text_carrots.text = savingScript.carrots.ToString() + "<sprite=2>";
        text_coins.text = savingScript.coins.ToString() + "<sprite=0>";
    }
}
