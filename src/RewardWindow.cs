/*
 * ShowReward fills the texts and icon, makes the CanvasGroup visible and clickable, and plays the
 * show animation. Exit plays the hide animation and blanks the group 0.8 seconds later. Start
 * blanks it at first.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window that shows what a purchase gave: a title, a description and the product's icon.
/// </summary>
public class RewardWindow : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_title;
    [SerializeField] private TextMeshProUGUI text_description;
    [SerializeField] private Image image_icon;
    [SerializeField] private List<Sprite> icons;

    CanvasGroup canvasGroup;
    Animator animator;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        UnactivePanel();
    }

    public void ShowReward(string _title, string _description, string _iconName)
    {
        text_title.text = _title;
        text_description.text = _description;
        // The icon is matched by sprite name; with no match, Find returns null and the image is
        // left without a sprite.
        image_icon.sprite = icons.Find(icon => icon.name == _iconName);

        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        animator.Play("StoreShow");
        // This drops a pending UnactivePanel from an earlier Exit, so a window reopened within 0.8
        // s stays shown.
        CancelInvoke();
    }

    public void Exit()
    {
        animator.Play("StoreHide");
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
