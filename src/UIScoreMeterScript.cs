using FortressBreaker;
using UnityEngine;
using UnityEngine.UI;

/** <summary> XP Meter script.
 * Controls the XP Meter and it's in-effect behaviours. Another UI element should be a child of this script, renamed to ScoreMeterGlow. This UI element activates if the score is filled to 100%. 
 * Reference it for the spawnbutton if SpawnButton behaviour is needed.
 * </summary> */
[RequireComponent(typeof(UIButtonBehaviour))]
public class UIScoreMeterScript : MonoBehaviour {

    //Variable stores the current score as a float on a scale up to 1.
    public float m_iMeterFill;
    //Variable for the 'target' position to mainly be used for the LERP.
    public float m_fMeterDestinationFill;
    //Variable storing if meter is full or not.
    private bool m_bMeterFull;
    //Debug bool used for demo/presentation.
    public bool m_bMeterFillDebugEnabled = true;
    //Full meter score. Amount determines how often the meter will fill.
    public float m_fFullMeterScore = 0.0f;
    //Current meter score
    public float m_fCurrentScore = 0.0f;
    //Gameobject storing the shockwave gameobject.
    private GameObject m_cShockWave;
    //Boolean storing if shockwave is to be lerped or not.
    private bool m_bShockWaveFlashEnabled;
    //Float storing the time-interval for the Lerp. Tweakable.
    public float m_fShockwaveLerpTime = 2;
    //Float storing the current lerped fill value.
    private float m_fCurrentLerpTime;

    //Update is called once per frame
    void Update () {   

        //Increase lerp time.
        m_fCurrentLerpTime += Time.deltaTime;

        //Debug function used to show the bar slowly filling to see parameter behaviour.
        if (m_bMeterFillDebugEnabled)
        {
            // While the debug flag is on (the default), the meter fills by itself. From 0 it
            // passes 1 after about 100 frames and fires the full behaviour.
            if (m_iMeterFill <= 1)
            {
                m_iMeterFill += 0.01f;
                // The fill image is on the parent, not on this object.
                transform.parent.GetComponent<Image>().fillAmount = m_iMeterFill;
            }
        }

        //If score gives increase in meter progress, lerp the meter to the desired fill amount.
        if (m_fMeterDestinationFill > m_iMeterFill)
        {
            //Increase meter fill by factor.
            m_iMeterFill += 0.01f;
            //Lerp the amount.
            transform.parent.GetComponent<Image>().fillAmount = m_iMeterFill;
        }

        //If meter is full, call activate function.
        if(m_iMeterFill >= 1  && !m_bMeterFull)
        {
            // m_bMeterFull makes this fire once per fill, until ResetMeterToZero clears it.
            ActivateMeterFullBehaviour();
        }


        //Foreach to find the Shockwave image.
        foreach (Transform child in transform.parent.transform)
        {
            // This runs every frame and keeps the last matching child. Iterating a Transform also
            // visits inactive children, so a disabled shockwave is still found.
            if (child.gameObject.name.Contains("Shockwave"))
            {
                //Make reference to the object, so it can be enabled/disabled.
                m_cShockWave = child.gameObject;
            }
        }


        //If the shockwave should do it's lerping and everything.
        if (m_cShockWave != null && m_bShockWaveFlashEnabled)
        {
            //Grow th shockwave image
            m_cShockWave.transform.localScale += new Vector3(0.01f, 0.01f, 0.01f);

            //Lerp the shockwave image.
            Color LerpedColor = Color.Lerp(new Color(0.4f, 0.4f, 0.4f, 1), new Color(0, 0, 0, 1), m_fCurrentLerpTime / m_fShockwaveLerpTime);

            //Set the color to the lerped one.
            m_cShockWave.GetComponent<Image>().color = LerpedColor;
        }

        //If the shockwave image is bigger than desired, reset.
        if (m_cShockWave != null)
        {
            // Growing 0.01 per frame from the reset size 0.8, the shockwave needs 171 frames to
            // pass 2.5. Its colour reaches black after m_fShockwaveLerpTime seconds (default 2),
            // because Color.Lerp clamps t.
            if (m_cShockWave.transform.localScale.x > 2.5f)
            {
                //Disable lerping.
                m_bShockWaveFlashEnabled = false;
                //Reset the size
                m_cShockWave.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                //Reset the color.
                m_cShockWave.GetComponent<Image>().color = new Color(55, 55, 55, 0);
                //Put back into hierarchy for future use.
                m_cShockWave.SetActive(false);
            }
        }
    }

    //Adding score to the XP meter
    public void AddScore(float score)
    {
        // Score keeps accumulating while the meter is full. Only ResetMeterToZero clears it.
        m_fCurrentScore += score;
        //Lerp progress bar corresponding to current score: ie 50/100 = 0.5f
        m_fMeterDestinationFill = m_fCurrentScore / m_fFullMeterScore;
    }

    //Activates the full meter behaviour.
    public void ActivateMeterFullBehaviour()
    {
        m_bMeterFull = true;

        //Activates the navigation if referenced.
        UIButtonBehaviour buttonBehaviour = gameObject.transform.GetComponent<UIButtonBehaviour>();
        
        if(buttonBehaviour != null)
        {
            // RequireComponent guarantees this component exists. A Button is also assumed here.
            buttonBehaviour.UIButtonBehaviourEnabled = true;
            buttonBehaviour.transform.GetComponent<Button>().interactable = true;
        }
    
        //Foreach to find the Glow Image.
        foreach (Transform child in transform.parent.transform)
        {
            // This matches any child whose name contains "Glow", such as ScoreMeterGlow.
            if (child.gameObject.name.Contains("Glow"))
            {
                //Toggle the glow image.
                child.gameObject.SetActive(true);
            }
        }

        //Reset the shockwave lerp time.
        m_fCurrentLerpTime = 0;

        //Enable the shockwave image.
        if (m_cShockWave != null)
        {
            m_cShockWave.SetActive(true);
        }

        // The lerp time was zeroed above, so the shockwave starts at grey 0.4.
        m_bShockWaveFlashEnabled = true;

        if(gameObject.GetComponent<AudioSource>() != null)
        {
            gameObject.GetComponent<AudioSource>().Play();
        }
 
    }


    //Resetting the XP meter back to zero score. 
    public void ResetMeterToZero()
    {
        m_bMeterFull = false;

        m_iMeterFill = 0.0f;

        m_fMeterDestinationFill = 0.0f;

        m_fCurrentScore = 0.0f;

        UIButtonBehaviour buttonBehaviour = gameObject.transform.GetComponent<UIButtonBehaviour>();

        if (buttonBehaviour != null)
        {
            buttonBehaviour.UIButtonBehaviourEnabled = false;
            buttonBehaviour.transform.GetComponent<Button>().interactable = false;
        }

        //Foreach to find the Glow Image.
        foreach (Transform child in transform.parent.transform)
        {
            if (child.gameObject.name.Contains("Glow"))
            {
                //Toggle the glow image.
                child.gameObject.SetActive(false);
            }
        }

        transform.parent.GetComponent<Image>().fillAmount = 0.0f;
    }

    public void OnSpawnButtonClicked(int amount)
    {
        // Resetting first makes the button non-interactable, so the spawn cannot be repeated until
        // the meter fills again.
        ResetMeterToZero();
        // The main camera must have a CameraFollow component.
        Camera.main.GetComponent<CameraFollow>().AddMinionsToFormation(amount);
    }
}
