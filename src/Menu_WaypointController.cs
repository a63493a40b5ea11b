/*
 * A single level flag on the map. It shows the level number and earned stars, picks a flag
 * animation from the save data, and reacts to taps and to the bunny passing. Start reads
 * starsCollected and completedLvls from SavingScript, so SavingScript.instance must exist by then.
 * A tap either selects an unlocked level or asks Menu_LvlSelection for the unlock window, which
 * later calls UnlockFlag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class Menu_WaypointController : MonoBehaviour
{
    private Menu_LvlSelection menu_LvlSelection;
    private SavingScript savingScript;
    private Animator animator;

    [SerializeField] private TextMeshProUGUI text_lvlNumber;

    public int lvlNumber;
    public int worldNumber;

    public GameObject star_l;
    public GameObject star_m;
    public GameObject star_r;

    SpriteRenderer star_l_ren;
    SpriteRenderer star_m_ren;
    SpriteRenderer star_r_ren;

    [SerializeField] private Sprite star_empty;
    [SerializeField] private Sprite starfull;

    /// <summary>
    /// 0 selects the normal flag animations and 1 the boss ones. With any other value, every switch
    /// below leaves the animator untouched.
    /// </summary>
    [SerializeField] private int flagType;

    private bool unlocked;
    private bool canUnlock;
    private bool uiTouched;
    private bool flagVisible = true;

    #region Unity Functions

    private void Awake()
    {
        animator = GetComponent<Animator>();

        star_l_ren = star_l.GetComponent<SpriteRenderer>();
        star_m_ren = star_m.GetComponent<SpriteRenderer>();
        star_r_ren = star_r.GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        menu_LvlSelection = Menu_LvlSelection.Instance;

        text_lvlNumber.text = lvlNumber.ToString();
        SetStars(savingScript.starsCollected[lvlNumber]);
        CheckState();
    }

    #endregion

    private void CheckState()
    {
        // Example: completedLvls 4 unlocks lvlNumber up to 4 and lets level 5 be bought (4 > 3),
        // while level 6 plays the disabled animation. Unlocked flags keep the animator's default
        // state.
        if (savingScript.completedLvls > lvlNumber - 1)
        {
            unlocked = true;
        }

        if (savingScript.completedLvls > lvlNumber - 2)
        {
            canUnlock = true;
        }

        if (!unlocked)
        {
            if (!canUnlock)
            {
                switch (flagType)
                {
                    case 0:
                        animator.Play("menu_flag_disabled");
                        break;
                    case 1:
                        animator.Play("menu_flag_boss_disabled");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (flagType)
                {
                    case 0:
                        animator.Play("menu_flag_unlock");
                        break;
                    case 1:
                        animator.Play("menu_flag_boss_unlock");
                        break;
                    default:
                        break;
                }
            }

        }
    }

    private void SetStars(int _starsAmount)
    {
        // Stars fill from the left. Values other than 1, 2 or 3 leave all three sprites unchanged.
        if (_starsAmount == 1)
        {
            star_l_ren.sprite = starfull;
        }

        if (_starsAmount == 2)
        {
            star_l_ren.sprite = starfull;
            star_m_ren.sprite = starfull;
        }

        if (_starsAmount == 3)
        {
            star_l_ren.sprite = starfull;
            star_m_ren.sprite = starfull;
            star_r_ren.sprite = starfull;
        }
    }

    private void OnMouseDown()
    {
        // The EventSystem raycast stops a tap on a UI element drawn over the map from also
        // selecting this flag.
        if (Input.GetMouseButtonDown(0))
        {
            if (IsPointerOverUIObject())
            {
                uiTouched = true;
            }
            else
            {
                uiTouched = false;
            }

            if (!uiTouched)
            {
                // A value of 1 marks the world as open. Any other value only shows a localized
                // message, whatever the level's state.
                if (savingScript.unlockedLocks[worldNumber] == 1)
                {

                    if (unlocked)
                    {
                        // Menu_BunnyController stops the bunny and shows the play button when the
                        // waypoint it touches has this level.
                        savingScript.targetLvl = lvlNumber;
                    }
                    else if (canUnlock)
                    {
                        menu_LvlSelection.ShowUnlockLvlWindow(lvlNumber, this);
                    }

                }
                else
                {
                    MessageSystem.Instance.ShowMessage(I2.Loc.LocalizationManager.GetTranslation("cant_sel_lvl"), I2.Loc.LocalizationManager.GetTranslation("cant_sel_lvl_desc"), true);
                }
            }

        }
    }

    /// <summary>
    /// Plays the exit of the unlock animation and flips both flags, so later taps select the level
    /// instead of reopening the window.
    /// </summary>
    public void UnlockFlag()
    {
        switch (flagType)
        {
            case 0:
                animator.Play("menu_flag_unlock_exit");
                break;
            case 1:
                animator.Play("menu_flag_boss_unlock_exit");
                break;
            default:
                break;
        }
        canUnlock = false;
        unlocked = true;
    }

    #region Trigger Enter -> Exit functions

    //When bunny collision, hide flag
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hides the flag only when the bunny reaches the selected, unlocked level, so flags it
        // passes on the way stay up. Level 0 also hides the hand object.
        if (collision.CompareTag("menu_bunny") && savingScript.targetLvl == lvlNumber && unlocked)
        {
            if (lvlNumber == 0)
            {
                menu_LvlSelection.hand.SetActive(false);
            }
            switch (flagType)
            {
                case 0:
                    animator.Play("menu_flag_hide");
                    break;
                case 1:
                    animator.Play("menu_flag_boss_hide");
                    break;
                default:
                    break;
            }

            SoundManager.Instance.PickLevel();

            flagVisible = false;
        }
    }

    //When bunny exit collision, show flag
    private void OnTriggerExit2D(Collider2D collision)
    {
        // flagVisible makes the show animation run only for a flag this script hid.
        if (collision.CompareTag("menu_bunny") && !flagVisible && unlocked)
        {
            switch (flagType)
            {
                case 0:
                    animator.Play("menu_flag_show");
                    break;
                case 1:
                    animator.Play("menu_flag_boss_show");
                    break;
                default:
                    break;
            }
            flagVisible = true;
        }
    }

    #endregion

    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
