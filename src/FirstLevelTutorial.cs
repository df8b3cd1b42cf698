/*
 * Runs the first level's scripted tutorial. A text bubble shows entries of m_lTutorialMessagesList
 * in order, each with the bubble's sound, while controls are revealed stage by stage. Start hides
 * the switch button, the second formation's renderers, both formation buttons and the points
 * display, and stops the camera following. The first stage runs on a timer and then arms a click
 * check that Update watches. The second stage starts on a click, the third when StartThirdStep is
 * called, and the last on the first StartFourthSwitchStep call.
 */
using FortressBreaker;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FirstLevelTutorial : MonoBehaviour {

    [SerializeField] private GameObject m_cSwitchButton;
    [SerializeField] private GameObject m_cSecondFormation;
    [SerializeField] private GameObject m_cFormationButton1;
    [SerializeField] private GameObject m_cFormationButton2;
    [SerializeField] private GameObject m_cTutorialPoints;
    [SerializeField] private GameObject m_cTextBubble;

    private Vector3 m_vOldClick;
    private Vector3 m_vNewClick;

    private bool m_bCheckClick;
    private bool m_bSwitchButtonClickedOnce;
    /// <summary>
    /// Entries are read by fixed index from 0 to 16, so the list needs at least 17 entries. A
    /// shorter list makes the reading coroutine throw ArgumentOutOfRangeException at that step.
    /// </summary>
    [SerializeField] private List<string> m_lTutorialMessagesList = new List<string>();

    void Start() {
        // Camera following stays off until the final stage turns it back on.
        Camera.main.GetComponent<CameraFollow>().enabled = false;
        m_cSwitchButton.SetActive(false);

        // Only renderers are switched off, so the second formation's objects stay active in the
        // scene while hidden.
        Renderer[] secondFormationRenderer = m_cSecondFormation.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in secondFormationRenderer) {
            renderer.enabled = false;
        }
        m_cFormationButton1.SetActive(false);
        m_cFormationButton2.SetActive(false);

        m_cTutorialPoints.SetActive(false);
        StartCoroutine(FirstTutorialStep());
    }

    IEnumerator FirstTutorialStep() {
        // First step, start up
        m_cTextBubble.GetComponent<AudioSource>().Play();
        // The message text lives on the bubble's first child.
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[0];
        yield return new WaitForSeconds(4);
        // Second step
        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[1];
        yield return new WaitForSeconds(4);
        // Third step
        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[2];
        // Making the two points equal discards any difference left from earlier clicks, so Update
        // starts the second stage only when a click's raycast hits a new point.
        m_vOldClick = m_vNewClick;
        m_bCheckClick = true;
    }

    IEnumerator SecondTutorialStep() {
        // Fourth step, getting points
        m_cTextBubble.GetComponent<AudioSource>().Play();
        // Stage two shows index 3, waits 4 seconds, then reveals the points display before showing
        // index 4.
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[3];
        yield return new WaitForSeconds(4);
        m_cTutorialPoints.SetActive(true);

        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[4];
    }

    public void StartThirdStep() {
        StartCoroutine(StartThirdTutStep());
    }

    IEnumerator StartThirdTutStep() {
        // Fifth and sixth step, second formation
        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[5];
        m_cSwitchButton.SetActive(true);
        // Disabling only the Button component keeps the switch button visible but unclickable
        // until the messages at indices 6 to 9 have played.
        m_cSwitchButton.GetComponent<Button>().enabled = false;
        yield return new WaitForSeconds(4);

        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[6];
        yield return new WaitForSeconds(4);

        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[7];
        yield return new WaitForSeconds(4);

        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[8];
        yield return new WaitForSeconds(4);

        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[9];

        m_cSwitchButton.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// called when switch formation button is clicked.
    /// </summary>
    public void StartFourthSwitchStep() {
        // The flag makes later clicks on the switch button do nothing, so the final stage runs
        // once.
        if (!m_bSwitchButtonClickedOnce) {
            m_bSwitchButtonClickedOnce = true;
            StartCoroutine(StartFourthTutStep());
        }
    }

    IEnumerator StartFourthTutStep() {

        // Seventh step, finally show those player controls
        m_cTextBubble.GetComponent<AudioSource>().Play();
        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[10];
        yield return new WaitForSeconds(4);

        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[11];
        m_cTextBubble.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(4);

        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[12];
        m_cTextBubble.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(4);

        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[13];
        m_cTextBubble.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(4);

        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[14];
        m_cTextBubble.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(4);

        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[15];
        m_cTextBubble.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(4);

        m_cTextBubble.transform.GetChild(0).GetComponent<Text>().text = m_lTutorialMessagesList[16];
        m_cTextBubble.GetComponent<AudioSource>().Play();

        // Controls come back only with the last message, and the bubble is hidden 4 seconds after
        // that.
        Camera.main.GetComponent<CameraFollow>().enabled = true;
        m_cFormationButton1.SetActive(true);
        m_cFormationButton2.SetActive(true);

        yield return new WaitForSeconds(4);
        m_cTextBubble.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

		//Recalculate mousepoint
        if (Input.GetMouseButton(0)) {
            //Create a raycast to the point where the mouse was clicked
            Ray clickToPoint = Camera.main.ScreenPointToRay(Input.mousePosition);
            // On each frame the button is held, the previous hit point moves into m_vOldClick
            // before the new raycast. If the ray hits nothing, m_vNewClick keeps its value and the
            // two become equal.
            m_vOldClick = m_vNewClick;
            RaycastHit hit;

			//if the point is valid, store the point in the mousePoint. If not mousePoint will be 0,0,0
            if (Physics.Raycast(clickToPoint, out hit)) {
                m_vNewClick = hit.point;
            }

        }
        // Clearing m_bCheckClick before starting the coroutine keeps the second stage from
        // starting again on later frames.
        if (m_bCheckClick && m_vNewClick != m_vOldClick) {
            // Try to avoid having numerous updates per second for this check, but needs to do it, since this is the only way to check for a click
            m_bCheckClick = false;
            StartCoroutine(SecondTutorialStep());
        }

    }
}
