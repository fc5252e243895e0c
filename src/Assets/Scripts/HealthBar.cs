using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    //SLIDER REFERENCE
    public Slider slider;

    //SETTING MAX HEALTH
    public void SetMaxHealth(int maxHealth)
    {
        // maxValue is set before value, otherwise the slider would clamp the new value to the old
        // maximum.
        slider.maxValue = maxHealth;
        slider.value = maxHealth;
    }

    //SETTING HEALTH WHEN HALTH CHANGES
    public void SetCurrentHealth(int health)
    {
        slider.value = health;
    }
}
