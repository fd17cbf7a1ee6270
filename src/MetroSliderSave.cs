/*
 * Loads a UISlider's saved value in Start and applies it to audio category volumes, then saves it
 * again on destroy.
 */
using UnityEngine;

public class MetroSliderSave : MonoBehaviour {

    public bool music;
        
    void Start()
    {
        UISlider slider = GetComponent<UISlider>();
        if (slider)
        {
            // The key is built from the GameObject name, so sliders with the same name share one
            // value.
            slider.sliderValue = PizzaPrefs.GetFloat("Slider_" + name, 1f);

            if (music)
            {
                AudioController.SetCategoryVolume("Music", slider.sliderValue);
            }
            else
            {
                // A non-music slider drives both the SFX and Explosion categories.
                AudioController.SetCategoryVolume("SFX", slider.sliderValue);
                AudioController.SetCategoryVolume("Explosion", slider.sliderValue);
            }
        }
    }

    void OnDestroy()
    {
        if (GetComponent<UISlider>())
        {
            PizzaPrefs.SetFloat("Slider_" + name, GetComponent<UISlider>().sliderValue);
        }
    }
}
