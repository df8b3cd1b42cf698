using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Events;

/// <summary>
/// Tutorial behaviour level 2 is used to introduce the players
/// to abilities which they are now able to use.
/// </summary>
public class TutorialBehaviourLvl2 : MonoBehaviour
{
    /// <summary>
    /// The enemy tutorial formation.
    /// </summary>
    [SerializeField]
    private GameObject m_cEnemyTutorialFormation;

    [SerializeField]
    private GameObject m_cPlayerTutorialFormation;

    [SerializeField]
    private GameObject m_cCapturePoint;

    [SerializeField]
    private GameObject m_cCaptainPointerArrow;

    [SerializeField]
    private GameObject m_cSpawnUnitButton;

    [SerializeField]
    private GameObject m_cSpriteDottedFormationDrawLine;

    private GameObject m_cBlackOverlay;

    private GameObject m_cTapCircle;

    private GameObject m_cHandIcon;

    private GameObject m_cTextWindow;

    /// <summary>
    /// List which stores the postion from which the hand
    /// icon will move when instructing the user what to do.
    /// </summary>
    private List<Vector2> m_lHandIconPosition = new List<Vector2>();

    /// <summary>
    /// The hand icon rotation list.
    /// </summary>
    private List<Vector3> m_lHandIconRotation = new List<Vector3>();

    private bool m_bFirstStepCompleted;

    private bool m_bFirstEnemyFormationAlive;

    private bool m_bCapturePointReached;

    private bool m_bSecondStepActive;

    private bool m_bDrawLine;

    /// <summary>
    /// Triggers the check for when a formation event has been fired.
    /// </summary>
    private bool m_bCheckIfFormationDrawn;

    /// <summary>
    /// Indicates the current array position for the for the 
    /// hand icon UI indicator.
    /// </summary>
    int m_iMovementUpdateIndex;

    /// <summary>
    /// Activates the animation process for the hand icon.
    /// </summary>
    private bool m_bAnimateHand;

    /// <summary>
    /// The previous position of the hand icon.
    /// </summary>
    private Vector3 m_vHandIconOldPos;

    private Vector3 m_vHandIconNewPos;

    /// <summary>
    /// The current tutorial step the player currentyl is in.
    /// </summary>
    int m_iStageIndex;

    private float m_fCurrentLerpTime;

    private float m_fLerpTime = 1;

    /// <summary>
    /// Kept as a byte, so it wraps to 0 after 255 draws.
    /// </summary>
    private byte m_iFormationTimesDrawn;

    /// <summary>
    /// Gets or sets the formation times drawn.
    /// </summary>
    /// <value>The formation times drawn.</value>
    public byte FormationTimesDrawn
    {
        get { return m_iFormationTimesDrawn; }
        set
        {
            m_iFormationTimesDrawn = value;
            // Once drawing has been prompted, the first write, even of the same count, schedules
            // the third step and clears m_bCheckIfFormationDrawn, so later draws do not schedule
            // it again.
            if(m_bCheckIfFormationDrawn)
            {
                m_bCheckIfFormationDrawn = false;
                Invoke("InitThirdStepSpawnEnemies",0.1f);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        m_bFirstEnemyFormationAlive = true;
        FormationInterface.FormationChanged += FormationInterface_FormationChanged;
        // Hidden until the last message, so the player cannot reach it early.
        m_cCapturePoint.SetActive(false);

        foreach (Transform child in transform)
        {
            if (child.name.Contains("BlackOverlay"))
                m_cBlackOverlay = child.gameObject;

            if (child.name.Contains("TextArea"))
                m_cTextWindow = child.gameObject;

            if (child.name.Contains("HandObjects"))
            {
                m_cTapCircle = child.GetChild(0).gameObject;
                m_cHandIcon = child.GetChild(1).gameObject;
            }
        }

        // First instruction of the game!
        InitFirstTapToMove();
    }

    void OnDestroy()
    {
        FormationInterface.FormationChanged -= FormationInterface_FormationChanged;
    }

    void FormationInterface_FormationChanged(object sender, FormationInterfaceEventArgs e)
    {
        FormationTimesDrawn++;
    }

    /// <summary>
    /// Initializes the first step of the lvl2 tutoial
    /// code.
    /// </summary>
    void InitFirstTapToMove()
    {
        m_lHandIconPosition.Add(new Vector2(210, 150));
        m_lHandIconPosition.Add(new Vector2(230, 150));

        m_lHandIconRotation.Add(new Vector3(0, 0, 270));
        m_lHandIconRotation.Add(new Vector3(0, 0, 270));

        m_cHandIcon.GetComponent<RectTransform>().anchoredPosition = m_lHandIconPosition[0];
        m_cHandIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(m_lHandIconRotation[0]);

        m_vHandIconOldPos = m_lHandIconPosition[0];
        m_vHandIconNewPos = m_lHandIconPosition[1];

        m_bAnimateHand = true;

        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Find the enemy";
    }

    /// <summary>
    /// Invoked after killing the first enemy formation,
    /// indicates that a button has been unlocked to
    /// spawn units.
    /// </summary>
    /// <returns>The minion button instruction.</returns>
    IEnumerator HaltMinionButtonInstruction()
    {        
        m_bAnimateHand = false;
        m_cSpawnUnitButton.SetActive(true);

        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "In the lower left corner you have a button \n which will summon extra units.";

        m_cBlackOverlay.SetActive(true);

        m_cHandIcon.SetActive(true);
        m_cHandIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-273.2f, -120f);
        m_cHandIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 146.14f);
        // The text box is moved and narrowed by 100 units for the spawn button hint; later steps
        // do not restore its layout.
        m_cTextWindow.GetComponent<RectTransform>().localPosition = new Vector3(142, m_cTextWindow.GetComponent<RectTransform>().localPosition.y, m_cTextWindow.GetComponent<RectTransform>().localPosition.z);
        m_cTextWindow.GetComponent<RectTransform>().offsetMax = new Vector2(m_cTextWindow.GetComponent<RectTransform>().offsetMax.x - 100f, m_cTextWindow.GetComponent<RectTransform>().offsetMax.y);

        // Gameplay pauses, so the waits below use real time.
        Time.timeScale = 0;

        yield return new WaitForSecondsRealtime(3f);
        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "When you destory enemies, the meter will fill. \n When the meter is full it can be tapped.";
        yield return new WaitForSecondsRealtime(3.5f);        
        m_cBlackOverlay.SetActive(false);
        m_cTextWindow.SetActive(false);

        Time.timeScale = 1;        

        Invoke("InitSecondFormationDrawing", 1f);
    }

    void InitSecondFormationDrawing()
    {
        // A slower six-second sweep that matches the line fill animation.
        m_fLerpTime = 6;

        m_cHandIcon.SetActive(false);
        m_cTextWindow.SetActive(true);
        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Tap and drag to adjust your formation.";

        m_lHandIconPosition.Clear();
        m_lHandIconRotation.Clear();

        m_lHandIconPosition.Add(new Vector2(202, -71.7f));
        m_lHandIconPosition.Add(new Vector2(202, 140));

        m_lHandIconRotation.Add(new Vector3(0, 0, 146));
        m_lHandIconRotation.Add(new Vector3(0, 0, 146));

        // Only the position is reset; the hand keeps the rotation left by the earlier steps.
        m_cHandIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(202, -71.7f);

        m_vHandIconNewPos = m_lHandIconPosition[1];

        StartCoroutine(InfoDrawFormationLinePoints());
    }

    /// <summary>
    /// Initialization step to indicate what formation does.
    /// </summary>
    /// <returns>The draw formation line points.</returns>
    IEnumerator InfoDrawFormationLinePoints()
    {
        // Scaled time is used here, unlike the paused steps, because timeScale is 1 again.
        yield return new WaitForSeconds(3f);
        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Some formations favour certain battles.";
        yield return new WaitForSeconds(3f);
        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Tap and drag a line now";

        m_fCurrentLerpTime = 0;
        m_bAnimateHand = true;
        m_cHandIcon.SetActive(true);
        m_bSecondStepActive = true;
        m_bCheckIfFormationDrawn = true;

        StartCoroutine(DrawFormationLinePoints());
    }

    /// <summary>
    /// Draws the formation line points, used as a child coroutine 
    /// to call itself over and over to keep the master coroutine
    /// alive because there is no wait for endless time functions.
    /// </summary>
    /// <returns>The formation line points.</returns>
    IEnumerator DrawFormationLinePoints()
    {
        // Toggles the line fill for 2 seconds and then restarts itself; nothing here stops the
        // chain, and InitThirdStepSpawnEnemies only clears m_bDrawLine, which the next cycle sets
        // again.
        m_bDrawLine = true;
        yield return new WaitForSeconds(2f);
        m_bDrawLine = false;

        StartCoroutine(DrawFormationLinePoints());
    }

    void InitThirdStepSpawnEnemies()
    {
        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Well done commander!";

        m_cSpriteDottedFormationDrawLine.SetActive(false);
        m_bDrawLine = false;
        m_bSecondStepActive = false;

        m_bAnimateHand = false;
        m_cHandIcon.SetActive(false);

        StartCoroutine(InitThirdLastStepMessage());
    }

    

    IEnumerator InitThirdLastStepMessage()
    {        
        yield return new WaitForSeconds(3f);
        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Change your formation often to deal \n focussed damage or evade it.";
        m_cCapturePoint.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        m_fCurrentLerpTime += Time.deltaTime;
        if (m_bAnimateHand && Vector2.Distance(m_cHandIcon.GetComponent<RectTransform>().anchoredPosition, m_vHandIconNewPos) > 0.2f)
        {
            Vector2 currPosition = Vector2.Lerp(m_cHandIcon.GetComponent<RectTransform>().anchoredPosition, m_vHandIconNewPos, m_fCurrentLerpTime / m_fLerpTime);

            m_cHandIcon.GetComponent<RectTransform>().anchoredPosition = currPosition;
        }
        else if (m_bAnimateHand && Vector2.Distance(m_cHandIcon.GetComponent<RectTransform>().anchoredPosition, m_vHandIconNewPos) <= 0.2f)
        {
            m_iMovementUpdateIndex++;
            m_vHandIconOldPos = m_cHandIcon.GetComponent<RectTransform>().anchoredPosition;
            if (m_iMovementUpdateIndex == m_lHandIconPosition.Count)
            {
                m_fCurrentLerpTime = 0;
                m_iMovementUpdateIndex = 0;
                m_vHandIconNewPos = m_lHandIconPosition[0];
            }
            else
            {
                m_vHandIconNewPos = m_lHandIconPosition[m_iMovementUpdateIndex];
                m_fCurrentLerpTime = 0;
            }
        }

        // Fires once, when the serialized enemy formation has been destroyed (Unity null).
        if (m_bFirstEnemyFormationAlive && m_cEnemyTutorialFormation == null)
        {
            m_bFirstEnemyFormationAlive = false;
            StartCoroutine(HaltMinionButtonInstruction());
        }

        if(m_bSecondStepActive && m_bDrawLine)
        {
            if(m_cSpriteDottedFormationDrawLine.GetComponent<Image>().fillAmount < 1)
            {
                // The fill follows the hand's progress, for example a hand 52.7 units short of the
                // end of the 211.7 unit path gives a fill of about 0.75.
                float totalDist = Vector2.Distance(m_lHandIconPosition[0], m_lHandIconPosition[1]);
                float tempDist = Vector2.Distance(m_cHandIcon.GetComponent<RectTransform>().anchoredPosition, m_lHandIconPosition[1]);
                float percentage = tempDist / totalDist;

                m_cSpriteDottedFormationDrawLine.GetComponent<Image>().fillAmount = 1- percentage;              
            }
            else 
            {
                // A full line resets to empty so the demo repeats.
                m_cSpriteDottedFormationDrawLine.GetComponent<Image>().fillAmount = 0;
            }
        }
    }
}
