/*
 * Copies a sibling Health component's health value into a UI slider on each UpdateSlider call.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSliderController : MonoBehaviour
{
    private Health health;
    public Slider sliderHealth;
    void Awake()
    {
        health = GetComponent<Health>();
    }

    public void UpdateSlider()
    {
        sliderHealth.value = health.health;
    }
    
}
