/*
 * Runs the first-level tutorial as a stage machine on m_iStageIndex: a first tap (0), approaching
 * the enemy (1), killing its captain (2), and tapping the execute button (3). Reaching the capture
 * point is tracked separately. Update animates a hand icon along m_lHandIconPosition and polls
 * input and scene state. It advances stages by scheduling the Init methods with Invoke. Two steps
 * freeze the game with Time.timeScale = 0; OnLaserButtonClick restores normal time after the
 * button tap. Start must find the named child objects before InitFirstTapToMove, because that
 * method moves the hand icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject m_cEnemyTutorialFormation;

    [SerializeField]
    private GameObject m_cPlayerTutorialFormation;

    [SerializeField]
    private GameObject m_cCapturePoint;

    [SerializeField]
    private GameObject m_cCaptainPointerArrow;

    [SerializeField]
    private GameObject m_cCaptainExecuteButton;

    private GameObject m_cBlackOverlay;

    private GameObject m_cTapCircle;

    private GameObject m_cHandIcon;

    private GameObject m_cTextWindow;

    private List<Vector2> m_lHandIconPosition = new List<Vector2>();

    private List<Vector3> m_lHandIconRotation = new List<Vector3>();

    private bool m_bFirstStepCompleted;

    private bool m_bFirstCaptainKilled;

    private bool m_bCapturePointReached;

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

    // Start is called before the first frame update
    void Start()
    {
        // Children are matched by name substring. Under HandObjects, the first child is the tap
        // circle and the second is the hand icon.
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



    void InitFirstTapToMove()
    {
        // Sets up a short downward nudge from (250, 20) to (250, 0) in anchored UI units, with the
        // same rotation at both ends.
        m_lHandIconPosition.Add(new Vector2(250, 20));
        m_lHandIconPosition.Add(new Vector2(250, 0));

        m_lHandIconRotation.Add(new Vector3(0, 0, 146.14f));
        m_lHandIconRotation.Add(new Vector3(0, 0, 146.14f));

        m_cHandIcon.GetComponent<RectTransform>().anchoredPosition = m_lHandIconPosition[0];
        m_cHandIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(m_lHandIconRotation[0]);

        m_vHandIconOldPos = m_lHandIconPosition[0];
        m_vHandIconNewPos = m_lHandIconPosition[1];

        m_bAnimateHand = true;
    }

    /// <summary>
    /// Replaces the path with a rightward nudge from (210, 150) to (230, 150), with the hand turned
    /// to 270 degrees.
    /// </summary>
    void InitSecondMoveToRight()
    {
        m_lHandIconPosition.Clear();
        m_lHandIconRotation.Clear();

        m_lHandIconPosition.Add(new Vector2(210, 150));
        m_lHandIconPosition.Add(new Vector2(230, 150));

        m_lHandIconRotation.Add(new Vector3(0, 0, 270));
        m_lHandIconRotation.Add(new Vector3(0, 0, 270));

        m_cHandIcon.GetComponent<RectTransform>().anchoredPosition = m_lHandIconPosition[0];
        m_cHandIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(m_lHandIconRotation[0]);

        m_vHandIconOldPos = m_lHandIconPosition[0];
        m_vHandIconNewPos = m_lHandIconPosition[1];

        m_bAnimateHand = true;

        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "This planet is under alien attack! \n Locate the invading enemy";
    }

    void InitThirdKillCaptain()
    {
        // Hides the hand, shows the captain arrow, and pauses the game for 3 real seconds.
        m_cHandIcon.SetActive(false);
        m_cCaptainPointerArrow.SetActive(true);

        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Destroy an entire enemy formation at once by killing it's captain first!";

        StartCoroutine(HaltCaptainInstruction());
    }

    IEnumerator HaltCaptainInstruction()
    {
        Time.timeScale = 0;

        // A realtime wait is required here, because a scaled WaitForSeconds would never finish
        // while timeScale is 0.
        yield return new WaitForSecondsRealtime(3f);

        Time.timeScale = 1;
    }

    void InitFourthStepTapCaptainKillButton()
    {
        StartCoroutine(HaltTapButtonInstruction());
    }

    IEnumerator HaltTapButtonInstruction()
    {
        // Time stays frozen here until OnLaserButtonClick sets timeScale back to 1.
        Time.timeScale = 0;

        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Tap the button!";

        yield return new WaitForSecondsRealtime(0.1f);
    }

    void OnLaserButtonClick()
    {
        // Clears the listener so later taps do nothing. Time is restored before Invoke, because
        // Invoke runs on scaled time and would never fire while time is frozen.
        m_cCaptainExecuteButton.GetComponent<Button>().onClick.RemoveAllListeners();
        Time.timeScale = 1;
        Invoke("InitFifthMoveToCapturePoint", 1f);
    }

    void InitFifthMoveToCapturePoint()
    {
        // Shows the hand again and reloads the same rightward nudge used in the second step. The
        // lists are cleared first, so repeated calls leave the same state.
        m_cHandIcon.SetActive(true);

        m_lHandIconPosition.Clear();
        m_lHandIconRotation.Clear();

        m_lHandIconPosition.Add(new Vector2(210, 150));
        m_lHandIconPosition.Add(new Vector2(230, 150));

        m_lHandIconRotation.Add(new Vector3(0, 0, 270));
        m_lHandIconRotation.Add(new Vector3(0, 0, 270));

        m_cHandIcon.GetComponent<RectTransform>().anchoredPosition = m_lHandIconPosition[0];
        m_cHandIcon.GetComponent<RectTransform>().localRotation = Quaternion.Euler(m_lHandIconRotation[0]);

        m_vHandIconOldPos = m_lHandIconPosition[0];
        m_vHandIconNewPos = m_lHandIconPosition[1];

        m_bAnimateHand = true;
    }

    void InitFinalHoldCapturePoint()
    {
        // Final step. After 4 scaled seconds, the coroutine hides the text and enables the
        // camera's second child with its UISideScreenUIPointers.
        m_cHandIcon.SetActive(false);
        m_bAnimateHand = false;

        m_cTextWindow.SetActive(true);
        m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Capture and defend the point! \n Enemies are inbound!";

        StartCoroutine(DisplayCapturePointMessage());
    }

    IEnumerator DisplayCapturePointMessage()
    {
        yield return new WaitForSeconds(4f);

        m_cTextWindow.SetActive(false);

        Camera.main.transform.GetChild(1).gameObject.SetActive(true);
        Camera.main.transform.GetChild(1).GetComponent<UISideScreenUIPointers>().enabled = true;        
    }

    // Update is called once per frame
    void Update()
    {
        m_fCurrentLerpTime += Time.deltaTime;
        // The lerp factor is elapsed time over m_fLerpTime (1 s), taken from the current position,
        // so the approach speeds up as it goes. With two positions, the first arrival at [1]
        // raises the index to 1 and retargets [1]. The next frame then wraps the index to 0 and
        // heads back to [0]. After that, each arrival switches between the two points.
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

        // Stage 0 advances on any left click or first touch anywhere on screen. The second step is
        // scheduled one second later.
        if (Input.GetMouseButtonDown(0) && m_iStageIndex == 0)
        {
            m_cBlackOverlay.SetActive(false);
            m_bAnimateHand = false;
            m_cTextWindow.transform.GetChild(0).GetComponent<Text>().text = "Good job!";
            Invoke("InitSecondMoveToRight", 1);
            m_iStageIndex++;
        }

        if (m_iStageIndex == 1 && m_cEnemyTutorialFormation != null)
        {
            // Once the formations are within 22 units, the player formation is snapped to x 76.63
            // and z 0, keeping its y.
            if (Vector3.Distance(m_cEnemyTutorialFormation.transform.position, m_cPlayerTutorialFormation.transform.position) < 22)
            {
                m_cPlayerTutorialFormation.transform.position = new Vector3(76.63f, m_cPlayerTutorialFormation.transform.position.y, 0f);
                Invoke("InitThirdKillCaptain", 0.3f);
                m_iStageIndex++;
            }
        }
        // Runs every frame from the start, whatever the stage, while the enemy formation and a
        // captain in it remain; once that formation is destroyed, the step guarded by index 3
        // relies on this block having set the flag first.
        if(!m_bFirstCaptainKilled && m_cEnemyTutorialFormation != null)
        {
            // The captain is the first child of the enemy formation's second child. The button
            // listener is added only once, because the flag is set at the same time.
            if(m_cEnemyTutorialFormation.transform.GetChild(1).childCount > 0)
            {                
                if (m_cEnemyTutorialFormation.transform.GetChild(1).GetChild(0).GetComponent<FortressBreaker.EnemyHealth>().currentHealth <= 0)
                {
                    m_bFirstCaptainKilled = true;
                    m_cCaptainExecuteButton.GetComponent<Button>().onClick.AddListener(() => { OnLaserButtonClick(); });

                    Invoke("InitFourthStepTapCaptainKillButton",0.1f);
                    m_iStageIndex++;
                }
            }
        }
        // Stage 3 ends once the enemy formation object has been destroyed.
        if(m_cEnemyTutorialFormation == null && m_iStageIndex == 3)
        {
            m_cTextWindow.gameObject.SetActive(false);

            Invoke("InitFifthMoveToCapturePoint", 0.1f);
            m_iStageIndex++;
        }

       // This check ignores the stage index. The flag makes sure the final step is scheduled only
       // once, the first time the player formation comes within 5 units of the point.
       if(!m_bCapturePointReached && Vector3.Distance(m_cPlayerTutorialFormation.transform.position, m_cCapturePoint.transform.position) < 5f)
        {
            m_bCapturePointReached = true;

            Invoke("InitFinalHoldCapturePoint", 0.1f);
        }
    }
}
