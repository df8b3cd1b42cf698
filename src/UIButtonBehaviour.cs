using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/** <summary>
 * UI element blinking.
 * Class creates a UI Button that gives the parent UI Element pulsing behaviour. 
 * For the double box look, the first child of the UI Button should contain an Image component.
 * */
[RequireComponent(typeof(Image))]
public class UIButtonBehaviour : MonoBehaviour {

    /// <summary>
    /// The pulse and blink flags are also overwritten by UIButtonBehaviourEnabled, so an inspector
    /// value holds only until that property is first set.
    /// </summary>
    [SerializeField]
    bool m_bPulseEnabled;
    [SerializeField]
    bool m_bBlinkingEnabled;
    //Amount the element grows or shrinks per frame while pulsing. [0,2]
    [SerializeField]
    [Range(0.0f,2.0f)]
    float m_fPulseSizeIncrease;
    [SerializeField]
    float m_fPulseSpeed = 0.5f;

    //Stores the button's default color for the blinking feature.
    Color ButtonDefaultColor;
    //Stores the button's default colors if the child is a Button.
    ColorBlock buttonColorInfo;

    //Stores whether the UI element is currently growing.
    bool m_bEnlargeUIElement = false;
    //Stores the original size of the UI element.
    Vector3 m_vStartingSize;
    //Bool storing if the blinking coroutine has been started.
    bool m_bBlinkIsActive;
    //Bool storing if the pulse coroutine has been started.
    bool m_bPulseIsActive;

    //Pulse the UI Button this much faster if the property is set by another script.
    public bool m_bVeryFastPulseActive;
    bool m_bVeryFastDecrease = false;

    //If this element is disabled or enabled.
    private bool m_bUIButtonBehaviourEnabled;

    /// <summary>
    /// Setting this drives both pulse and blink together. Update starts any effect not already
    /// running on the next frame.
    /// </summary>
    public bool UIButtonBehaviourEnabled
    {
        get
        {
            return m_bUIButtonBehaviourEnabled;
        }
        set
        {
            m_bUIButtonBehaviourEnabled = value;

            m_bPulseEnabled = value;
            m_bBlinkingEnabled = value;

            // Only disabling resets. Enabling leaves the current scale and colour as they are.
            if(value == false)
            {
                ResetToDefault();
            }
            
        }
    }

    // Use this for initialization.
    void Awake () {
        //Store the initial size.
        m_vStartingSize = transform.localScale;
        //Store original colors.
        ButtonDefaultColor = GetComponent<Image>().color;

        // Without a Button, buttonColorInfo keeps its default and is never applied, because every
        // use is behind the same check.
        if (GetComponent<Button>() != null)
        {
            buttonColorInfo.disabledColor = GetComponent<Button>().colors.disabledColor;
            // The highlight is fixed at light grey rather than copied from the Button.
            buttonColorInfo.highlightedColor = new Color(0.9f, 0.9f, 0.9f);
            buttonColorInfo.normalColor = GetComponent<Button>().colors.normalColor;
            buttonColorInfo.pressedColor = GetComponent<Button>().colors.pressedColor;
            buttonColorInfo.colorMultiplier = GetComponent<Button>().colors.colorMultiplier;
            buttonColorInfo.fadeDuration = GetComponent<Button>().colors.fadeDuration;
        }
    }
	
    //Call all function if setting is activated.
	void Update () {

        // The IsActive flags keep Update from starting a new coroutine chain every frame while one
        // is already running.
        if (m_bPulseEnabled && !m_bPulseIsActive)
        {
            UIElementPulse();
        }
        if (m_bBlinkingEnabled && !m_bBlinkIsActive)
        {
            UIElementBlinking();
        }

        //Change size if parameter is true.
        if(m_bPulseEnabled && m_bEnlargeUIElement)
        {
            // The step is per frame, not per second. With m_fPulseSizeIncrease 1 at 60 fps and a
            // 0.5 s phase, the scale grows about 0.3. Scale is not clamped; each pulse cycle starts
            // again from the starting size, so unequal phases do not add up.
            GetComponent<Transform>().localScale = new Vector3(transform.localScale.x + 0.01f* m_fPulseSizeIncrease, transform.localScale.y + 0.01f * m_fPulseSizeIncrease, transform.localScale.z + 0.01f * m_fPulseSizeIncrease);
        }
        else if(m_bPulseEnabled && !m_bEnlargeUIElement)
        {
            GetComponent<Transform>().localScale = new Vector3(transform.localScale.x - 0.01f* m_fPulseSizeIncrease, transform.localScale.y - 0.01f * m_fPulseSizeIncrease, transform.localScale.z - 0.01f * m_fPulseSizeIncrease);
        }

        //Make the UI element grow extremely fast. Used for navigation buttons.
        if (m_bVeryFastPulseActive)
        {
            VeryFastPulse();
        }
    }

    /* Handles the element blinking. */
    void UIElementBlinking()
    {
        m_bBlinkIsActive = true;
        StartCoroutine(BlinkButton());
    }

    IEnumerator BlinkButton()
    {
        //Set color to a darker variant of the element's original color.
        Color DarkerDefaultColor = new Color(ButtonDefaultColor.r - 0.725f ,ButtonDefaultColor.g - 0.725f, ButtonDefaultColor.b - 0.725f, ButtonDefaultColor.a); 
        GetComponent<Image>().color = DarkerDefaultColor;

        if(gameObject.GetComponent<Button>() != null)
        {
            //Set new colorblock to make sure the darker default color isn't removed by swiping.
            gameObject.GetComponent<Button>().colors = buttonColorInfo;
        }

        // One blink cycle is 1 s dark and then 1 s at the default colour.
        yield return new WaitForSeconds(1.0f);

        //Set back to old color
        GetComponent<Image>().color = ButtonDefaultColor;

        if (gameObject.GetComponent<Button>() != null)
        {
            //Set new colorblock to make sure the darker default color isn't removed by swiping.
            gameObject.GetComponent<Button>().colors = buttonColorInfo;
        }

        yield return new WaitForSeconds(1.0f);

        // The chain ends only after a full cycle has completed with blinking disabled.
        if (m_bBlinkingEnabled)
        {
            StartCoroutine(BlinkButton());
        }
    }

    //Handles the UI elements pulse behaviour.
    void UIElementPulse()
    {
        m_bPulseIsActive = true;
        StartCoroutine(PulseUIElement()); 
    }

    IEnumerator PulseUIElement()
    {
        // One pulse cycle lasts 2 × m_fPulseSpeed. The default 0.5 gives 1 s, half growing and
        // half shrinking.
        transform.localScale = m_vStartingSize;
        m_bEnlargeUIElement = true;
        yield return new WaitForSeconds(m_fPulseSpeed);
        m_bEnlargeUIElement = false;
        yield return new WaitForSeconds(m_fPulseSpeed);
        if (m_bPulseEnabled)
        {
            StartCoroutine(PulseUIElement());
        }
    }

    //Handles the element growing at a very fast speed, as opposed to the pulsing. After it has grown and grown back at a very fast speed, it will call the deactivation function. Used for navigation buttons.
    void VeryFastPulse()
    {
        //Only handles forwards pulses. Checks if non activated, and if atleast 1.2f.
        if (!m_bPulseEnabled && !m_bVeryFastDecrease)
        {
            // The 1.2 limit is relative to the starting size. From 1.0 it takes 8 frames to pass
            // it, reaching 1.224.
            if(GetComponent<Transform>().localScale.x < m_vStartingSize.x * 1.2f)
            {
                GetComponent<Transform>().localScale = new Vector3(transform.localScale.x + 0.028f, transform.localScale.y + 0.028f, transform.localScale.z + 0.028f);

                //If UI element is bigger than the max size, start growing back.
                if(GetComponent<Transform>().localScale.x >= m_vStartingSize.x * 1.2f)
                {
                    m_bVeryFastDecrease = true;
                }
            }
        }

        //Only handles backwards pulses. Checks if non activated, and if still above the starting size.
        if (!m_bPulseEnabled && m_bVeryFastDecrease)
        {
            // If pulsing is enabled partway through, neither branch runs and
            // m_bVeryFastPulseActive stays set until pulsing is off again.
            if(GetComponent<Transform>().localScale.x > m_vStartingSize.x)
            {
                // There is no clamp, so the last step can land slightly below the starting size.
                GetComponent<Transform>().localScale = new Vector3(transform.localScale.x - 0.028f, transform.localScale.y - 0.028f, transform.localScale.z - 0.028f);

                if(GetComponent<Transform>().localScale.x <= m_vStartingSize.x)
                {
                    m_bVeryFastDecrease = false;
                    m_bVeryFastPulseActive = false;
                }
            }
        }
    }

    //Sets back to original size and color if enabled.
    void ResetToDefault()
    {
        // This relies on Awake having stored the size and colour first.
        transform.localScale = m_vStartingSize;
        GetComponent<Image>().color = ButtonDefaultColor;

        if (GetComponent<Button>() != null)
        {
            //Set new colorblock to make sure the darker default color isn't removed by swiping.
            GetComponent<Button>().colors = buttonColorInfo;
        }

        // Stopping the running chains and clearing these lets Update start fresh chains once the
        // behaviour is re-enabled.
        StopAllCoroutines();
        m_bBlinkIsActive = false;
        m_bPulseIsActive = false;
    }
}
