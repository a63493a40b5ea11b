/*
 * Controls the settings window and its nested language panel, the music and sound-effect toggles,
 * the version and language labels, and outgoing links. Each panel is shown by raising its
 * CanvasGroup alpha and input flags and playing StoreShow. On hide it plays StoreHide and is
 * blanked 0.8 seconds later so the animation can finish. Mute state lives in SavingScript as 1 for
 * muted and 0 for audible. Each toggle updates SoundManager, that value and the button sprite
 * together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Menu_Window_Settings : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private CanvasGroup canvasGroup_languagePanel;
    private Animator animator;
    private Animator animator_languagePanel;

    [SerializeField] private Image img_button_music;
    [SerializeField] private Image img_button_sfx;
    public Sprite sprite_toggle_on;
    public Sprite sprite_toggle_off;

    #region Singleton

    private static Menu_Window_Settings instance = null;
    public static Menu_Window_Settings Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        // languagePanel is a serialized field set in the Inspector, so it is already assigned when
        // Awake reads it, even though it is declared below.
        canvasGroup_languagePanel = languagePanel.GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        animator_languagePanel = languagePanel.GetComponent<Animator>();
    }

    #endregion

    public TextMeshProUGUI text_version;
    public TextMeshProUGUI text_language;
    public GameObject languagePanel;

    private void Start()
    {
        UpdateVersionTxt();

        // The main window starts hidden whatever alpha the Inspector gives it.
        UnactivePanel();
        SetVolumeTogglesOnStart();
    }

    private void SetVolumeTogglesOnStart()
    {
        // Only a stored 1 shows the off sprite.
        if (SavingScript.instance.musicMuted == 1)
        {
            img_button_music.sprite = sprite_toggle_off;
        }
        else
        {
            img_button_music.sprite = sprite_toggle_on;
        }

        if (SavingScript.instance.sfxMuted == 1)
        {
            img_button_sfx.sprite = sprite_toggle_off;
        }
        else
        {
            img_button_sfx.sprite = sprite_toggle_on;
        }
    }

    public void ShowWindow()
    {
        Menu_LvlSelection.Instance.settingsWindowShowed = true;

        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        UpdateLanguageTxt();

        animator.Play("StoreShow");
        // CancelInvoke drops every pending Invoke on this component, so a main-window or
        // language-panel hide still waiting out its 0.8 seconds will not run.
        CancelInvoke();
    }
    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.settingsWindowShowed = false;

        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    private void UpdateVersionTxt()
    {
        text_version.text = "- v" + Application.version + " -";
    }

    private void UpdateLanguageTxt()
    {
        // Shows the language name as I2 Localization reports it. It is refreshed on every open and
        // when the language panel closes.
        text_language.text = I2.Loc.LocalizationManager.CurrentLanguage;
    }

    public void RestorePurchases()
    {
        Debug.Log("restore");
        IAPController.Instance.RestorePurchases();
        SavingScript.instance.SaveAllData();
    }

    public void OpenURL(string _url)
    {
        Application.OpenURL(_url);
    }

    public void Mail()
    {
        Application.OpenURL("mailto:contact@studio.example");
    }

    public void Twitter()
    {
        Application.OpenURL("http://twitter.com/example_dev");
    }

    public void LanguageWindowOpen()
    {
        canvasGroup_languagePanel.alpha = 1f;
        canvasGroup_languagePanel.interactable = true;
        canvasGroup_languagePanel.blocksRaycasts = true;

        animator_languagePanel.Play("StoreShow");
        // As in ShowWindow, this also cancels a pending UnactivePanel for the main window.
        CancelInvoke();
    }

    public void LanguageWindowClose()
    {
        UpdateLanguageTxt();
        animator_languagePanel.Play("StoreHide");
        Invoke("UnactiveLanguagePanel", 0.8f);
    }

    private void UnactiveLanguagePanel()
    {
        canvasGroup_languagePanel.alpha = 0f;
        canvasGroup_languagePanel.interactable = false;
        canvasGroup_languagePanel.blocksRaycasts = false;
    }

    public void SetMusicVolume()
    {
        // Each press flips the state: 0 mutes and stores 1, while any other value unmutes and
        // stores 0.
        if (SavingScript.instance.musicMuted == 0)
        {
            SoundManager.Instance.MuteMusic(true);
            SavingScript.instance.musicMuted = 1;
            img_button_music.sprite = sprite_toggle_off;
        }
        else
        {
            SoundManager.Instance.MuteMusic(false);
            SavingScript.instance.musicMuted = 0;
            img_button_music.sprite = sprite_toggle_on;
        }
    }

    public void SetSFXVolume()
    {
        // Same flip as SetMusicVolume, applied to sfxMuted and the sound-effect button.
        if (SavingScript.instance.sfxMuted == 0)
        {
            SoundManager.Instance.MuteSFX(true);
            SavingScript.instance.sfxMuted = 1;
            img_button_sfx.sprite = sprite_toggle_off;
        }
        else
        {
            SoundManager.Instance.MuteSFX(false);
            SavingScript.instance.sfxMuted = 0;
            img_button_sfx.sprite = sprite_toggle_on;
        }
    }

}
