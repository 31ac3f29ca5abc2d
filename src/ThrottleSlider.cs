/*
 * Links a UI slider to the current airplane's throttle input: slider moves write _inputThrottle,
 * and enabling resyncs the slider to it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class ThrottleSlider : MonoBehaviour
{
    protected Slider slider;
    public GameObject TutorialArrows;


    public void Awake()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(OnValueChanged);
        // The tutorial arrows are shown at start, and the first slider change hides them.
        TutorialArrows.SetActive(true);
    }

    public void OnEnable()
    {
         if (GameManager.instance.currentAirplane == null)
        {
            return;
        }
        // Setting the value fires OnValueChanged if it differs, which also hides the arrows. The
        // line after re-shows them when the throttle is 0.
        slider.value = GameManager.instance.currentAirplane._inputThrottle;

        if (GameManager.instance.currentAirplane._inputThrottle == 0) TutorialArrows.SetActive(true);
    }

    public void OnValueChanged(float value)
    {
        if (GameManager.instance.currentAirplane == null)
        {
            return;
        }
        // Skipped when no airplane is current, so early moves are lost.
        GameManager.instance.currentAirplane._inputThrottle = value;
        TutorialArrows.SetActive(false);
    }
}
