/*
 * Runs a 16-slot food grid that the player clears by touch, followed by a timed refill. Each
 * frame, Update raycasts a single touch through the EventSystem and collects every food_slot under
 * it. Once activeFoods reaches 0, the refill panel opens and RefillCounter ticks refillTime down
 * once per second until Refill resets every slot. Save and Load hang on SavingScript's save and
 * load events and store the remaining food, the countdown and the time of saving, so time spent
 * away is taken off a pending countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System;

public class Idle_UIFoodPanel : MonoBehaviour
{
    private SavingScript savingScript = null;
    private ADSController adsController = null;

    private Animator animator;
    private bool panelShowed;
    private bool refillPanelShowed;

    public GameObject refillPanel;

    int refillTime;
    public int refillTimeStart;

    bool coroutineStarted;

    public Slider slider_refillTime;
    public TextMeshProUGUI text_refillTime;

    public Button button_refill_ad = null;

    public List<GameObject> foodSlots;

    /// <summary>
    /// Count of uncollected slots; Idle_UI_FoodCollectSlot lowers it and Refill sets it back to 16.
    /// </summary>
    public int activeFoods = 16;

    DateTime currentDate;
    DateTime oldDate;
    public DateTime giftDate;

    /// <summary>
    /// Last elapsed time computed by CheckTimeOnIdle, kept both as the raw span and as whole
    /// seconds.
    /// </summary>
    public TimeSpan normalTimeDifference;
    public int secondsDifference;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // Idle_UI.Start may raise the load event before this panel's Start.
        savingScript = SavingScript.instance;

        refillTime = refillTimeStart;
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        adsController = ADSController.Instance;
        StartCoroutine(ADButtonVisibility());
    }

    private void Update()
    {
        Raycast();
    }

    private void Raycast()
    {
        // Runs every frame while exactly one finger is down, so dragging across the grid collects
        // each slot it passes; each slot's collected flag stops repeats. Touches with two or more
        // fingers are ignored.
        if(Input.touchCount == 1)
        {
            //Raycast to food slots
            Touch touch = Input.GetTouch(0);
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = touch.position;

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);

            if (results.Count > 0)
            {
                foreach (RaycastResult result in results)
                {
                    if (result.gameObject.CompareTag("food_slot"))
                    {
                        result.gameObject.GetComponent<Idle_UI_FoodCollectSlot>().Collect();
                    }
                }
                results.Clear();
            }

            // Checked only on touch frames, so the refill panel opens on the touch that clears the
            // last slot or on any later touch.
            if (activeFoods == 0)
            {
                ShowRefillPanel();
            }
        }
    }

    private void ShowRefillPanel(bool _loaded = false)
    {
        if (!refillPanelShowed)
        {
            // Once per empty grid, grants 2 food per built house. With 3 houses that is 6. A grid
            // that was empty when saved got it before.
            if (!_loaded)
            {
                savingScript.food += 2 * savingScript.buildedHouses;
            }

            UpdateSlider();

            refillPanelShowed = true;
            refillPanel.SetActive(true);
            // coroutineStarted keeps a second counter from starting while one is already running.
            if (!coroutineStarted)
            {
                // Started by name so that Refill can stop it with StopCoroutine("RefillCounter").
                StartCoroutine("RefillCounter");
            }
        }
    }

    private IEnumerator RefillCounter()
    {
        coroutineStarted = true;

        WaitForSeconds wait = new WaitForSeconds(1);

        // With refillTimeStart 300, the loop runs 300 one-second ticks, about five minutes.
        // Clearing coroutineStarted ends it early without refilling.
        while (refillTime > 0 && coroutineStarted)
        {
            yield return wait;
            refillTime -= 1;
            UpdateSlider();
        }

        if (refillTime <= 0)
        {
            Refill();
        }

        coroutineStarted = false;
    }

    public void Refill()
    {
        // Refill is reached from the counter, from Load via Invoke, or from outside through this
        // public method.
        StopCoroutine("RefillCounter");
        // A stopped counter can't clear its flag, so it is cleared here.
        coroutineStarted = false;

        refillPanel.SetActive(false);

        refillPanelShowed = false;
        activeFoods = 16;
        refillTime = refillTimeStart;

        slider_refillTime.value = refillTimeStart;

        // The text is mm:ss; for example, 300 gives "05:00".
        int minutes = refillTime / 60;
        int seconds = refillTime % 60;
        text_refillTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");

        foreach (GameObject item in foodSlots)
        {
            Idle_UI_FoodCollectSlot foodCollectSlot = item.GetComponent<Idle_UI_FoodCollectSlot>();
            // Each slot returns to the idle animation and can be collected again.
            foodCollectSlot.animator.Play("foodslot_idle");
            foodCollectSlot.collected = false;
        }
    }

    //Button
    public void RefillByAD()
    {
        // "rewarded_food" is the placement key passed to ADSController; this method grants nothing
        // itself.
        ADSController.Instance.ShowRewardedVideo("rewarded_food");
    }

    private void UpdateSlider()
    {
        // The range is reset on every call, so a changed refillTimeStart is picked up. For
        // example, 125 seconds shows "02:05".
        slider_refillTime.minValue = 0;
        slider_refillTime.maxValue = refillTimeStart;
        slider_refillTime.value = refillTime;

        int minutes = refillTime / 60;
        int seconds = refillTime % 60;
        text_refillTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    public void ShowPanel()
    {
        // panelShowed stops the same show or hide animation from replaying on repeated calls.
        if (!panelShowed)
        {
            panelShowed = true;
            animator.Play("StoreShow");
        }
    }

    public void HidePanel()
    {
        if (panelShowed)
        {
            panelShowed = false;
            animator.Play("StoreHide");
        }
    }

    /// <summary>
    /// Same polling as Idle_UI's food-for-ad button: disabled until any rewarded ad is loaded, then
    /// enabled once.
    /// </summary>
    private IEnumerator ADButtonVisibility()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);

        while (true)
        {
            if (adsController.IsAnyRewardedLoaded())
            {
                button_refill_ad.interactable = true;
                break;
            }
            else
            {
                button_refill_ad.interactable = false;
                yield return wait;
            }
        }
    }

    private void Save()
    {
        savingScript.SaveInt(activeFoods, "activeFoods");
        savingScript.SaveInt(refillTime, "refillTime");
        // The time is stored through SaveSystem as a DateTime.ToBinary string, which
        // CheckTimeOnIdle parses back.
        SaveSystem.SetString("DateString_Idle", System.DateTime.Now.ToBinary().ToString());
    }

    private void Load()
    {
        // Missing keys fall back to a full grid and a full countdown.
        activeFoods = savingScript.LoadInt("activeFoods", 16);
        refillTime = savingScript.LoadInt("refillTime", refillTimeStart);
        // Only the count is stored, not which slots were taken, so the first 16 - activeFoods
        // slots are marked collected; for example, activeFoods 10 marks slots 0 to 5.
        for (int i = 0; i < 16 - activeFoods; i++)
        {
            Idle_UI_FoodCollectSlot foodCollectSlot = foodSlots[i].GetComponent<Idle_UI_FoodCollectSlot>();
            foodCollectSlot.animator.Play("foodslot_collect");
            foodCollectSlot.collected = true;
        }
        if (activeFoods <= 0)
        {
            // Time spent away counts against the countdown. With 200 seconds left, 150 seconds
            // away leaves 50; 250 seconds away clamps to 0 and refills after one second.
            refillTime -= CheckTimeOnIdle();
            if (refillTime <= 0)
            {
                refillTime = 0;
                Invoke("Refill", 1);
            }
            else
            {
                // Passing true resumes the countdown without the empty-grid food bonus.
                ShowRefillPanel(true);
            }
        }
    }

    private int CheckTimeOnIdle()
    {
        currentDate = System.DateTime.Now;

        if (SaveSystem.HasKey("DateString_Idle"))
        {
            oldDate = System.DateTime.FromBinary(Convert.ToInt64(SaveSystem.GetString("DateString_Idle")));

            TimeSpan difference = currentDate.Subtract(oldDate);
            normalTimeDifference = difference;
            // Adds the span's parts into whole seconds and drops fractions; for example, 1 day 2 h
            // 3 min 4 s gives 93784. A clock set earlier than the saved time gives a negative
            // span, so the result is negative too.
            secondsDifference = difference.Seconds + (difference.Minutes * 60) + (difference.Hours * 3600) + (difference.Days * 86400);
        }
        else
        {
            // With no saved time, zero seconds are treated as elapsed.
            secondsDifference = 0;
        }

        return secondsDifference;
    }

    private void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;

    }

    private void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
}
