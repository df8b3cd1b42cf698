/*
 * Runs a level. Each frame it counts the player's remaining soldiers, advances the level timer and
 * shows both on screen. It ends the level through GameOverDisplay or LevelCompleted, which show a
 * result panel, call DBController.startTransmition once and freeze time. assignObject files
 * objects under fixed children of this object by tag. LoadScene marks the target level unlocked in
 * PlayerPrefs under its scene name before loading it.
 */
using Assets;
using FortressBreaker;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {
    public Vector3 lastFormationLocation
    {
        get { return _lastFormationLocation; }
        set { _lastFormationLocation = value; }
    }

    public int minusScoreTime {
        get { return m_iMinusScoreTime; }
    }

    public int minions {
        get { return _minions; }
    }

    Vector3 _lastFormationLocation;
    float m_iTimer = 0;

    [SerializeField]
    GameObject m_cFormationReference;
    int m_iMinusScoreTime;

    [SerializeField]
    GameObject m_cPlayerInterface;

    [SerializeField]
    public GameObject m_cGameOverCanvas;

    [SerializeField]
    Camera m_cCamera;

    public GameObject m_cTimerObject;
    public GameObject m_cUnitCount;

    string timePassed;

    bool m_bDatabaseCalled = false;

    public int m_iDrawCounter;
    public int m_iPowerButtonUsedCounter;
    public int m_iExecutionUsedCounter;

    private int _minions;
    private int m_iPlayerObjectList;
    // Use this for initialization
    void Awake() {
        // Both endings set timeScale to 0, and that value carries over scene loads, so restarting
        // or entering a level resets it here.
        Time.timeScale = 1.0f;
        _minions = m_cFormationReference.GetComponent<Formation>().m_lSoldierList.Count;
    }

    // Update is called once per frame
    void Update() {
        // Unity's null check also fails once the formation object is destroyed, which sets the
        // count to 0 and stops the timer.
        if (m_cFormationReference != null) {
            _minions = m_cFormationReference.GetComponent<Formation>().m_lSoldierList.Count;
            TimerFunction();
            LevelTimer();
        } else
            _minions = 0;
        m_cUnitCount.GetComponent<Text>().text = "Units: " + _minions.ToString();
        // With no units left this runs every frame, and m_bDatabaseCalled keeps startTransmition
        // from being called again.
        if (_minions == 0) {
            GameOverDisplay();
        }
        
   }

    public void assignObject(GameObject obj) {
        string Identifier;

        // The object needs a parent: an object at the scene root throws NullReferenceException
        // here.
        if (obj.transform.parent.tag == "wave") {
            Identifier = "wave";
        } else if(obj.transform.parent.tag == "phase") {
            Identifier = "phase";
        } else {
            Identifier = obj.tag;
        }

        switch (Identifier) {
            case "Player":
                obj.transform.SetParent(this.transform.GetChild(0).GetChild(0));
                m_cCamera.GetComponent<CameraFollow>().AddPlayer(obj);
                break;
            case "enemy":
                obj.transform.SetParent(this.transform.GetChild(1));
                break;
            case "wave":
                // Waves and phases move their whole parent group under the enemy child, not the
                // single object.
                obj.transform.parent.SetParent(this.transform.GetChild(1));
                break;
            case "phase":
                obj.transform.parent.SetParent(this.transform.GetChild(1));
                break;
            // Hazards and objects with other tags stay where they are.
            case "hazard":
                break;
            case "Interactable":
                obj.transform.SetParent(this.transform.GetChild(2).GetChild(2));
                break;
            default:
                break;
        }

    }

    void LevelTimer() {
        // https://forum.unity3d.com/threads/timer-minutes-seconds.425803/
        int minutes = Mathf.FloorToInt(m_iTimer / 60f);
        // Example: an m_iTimer of 125.7 gives minutes 2, seconds 5, m_iMinusScoreTime 125 and the
        // text "2:05", since seconds are padded to two digits.
        int seconds = Mathf.FloorToInt(m_iTimer - minutes * 60);
        if (minutes != 0) {
             m_iMinusScoreTime = minutes * 60 + seconds;
        }
        else
            m_iMinusScoreTime = seconds;


        string textTime = string.Format("{0:0}:{1:00}", minutes, seconds);
        timePassed = textTime;

        m_cTimerObject.GetComponent<Text>().text = textTime;
    }

    public void GameOverDisplay(int failType = 1) {
        m_cGameOverCanvas.transform.parent.gameObject.SetActive(true);
        m_cGameOverCanvas.SetActive(true);
        Camera.main.GetComponent<AudioSource>().Stop();
        // failType picks which child of the game-over canvas to show, child 1 by default.
        m_cGameOverCanvas.transform.GetChild(failType).gameObject.SetActive(true);
        if (!m_bDatabaseCalled) {
                m_bDatabaseCalled = true;
                m_cGameOverCanvas.transform.parent.GetComponent<DBController>().startTransmition(m_cGameOverCanvas);
        }
            Time.timeScale = 0.0f;
    }

    public void LevelCompleted(GameObject SuccesObject) {
        SuccesObject.transform.parent.gameObject.SetActive(true);
        SuccesObject.SetActive(true);
        Camera.main.GetComponent<AudioSource>().Stop();




        foreach (Transform CompletedElements in SuccesObject.transform) {
            if (CompletedElements.name.Contains("UnitsRemaining")) {
                CompletedElements.GetComponent<Text>().text = "Own units left: " + m_cFormationReference.GetComponent<Formation>().m_lSoldierList.Count.ToString();
            } else if (CompletedElements.name.Contains("Time")) {
                CompletedElements.GetComponent<Text>().text = "Time it took to complete: " + timePassed;
            } else if (CompletedElements.name.Contains("ScoreCount")) {
                int finalScore = this.GetComponent<ScoreManager>().m_iScore;
                CompletedElements.GetComponent<Text>().text = "Score: " + finalScore;
            }
        }
        if (!m_bDatabaseCalled) {
            m_bDatabaseCalled = true;
            SuccesObject.transform.parent.GetComponent<DBController>().startTransmition(SuccesObject);
        }
        Time.timeScale = 0.0f;
    }

    public void FlashWhite() {
        m_cCamera.GetComponent<CameraFollow>().FlashWhite();
    }

    public void FlashRed() {
        m_cCamera.GetComponent<CameraFollow>().FlashRed();
    }

    public void ReturnToMenu() {
        // Time is restored first because timeScale would otherwise stay at 0 across the load.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Menu", LoadSceneMode.Single);
    }

    public void LoadScene(string level) {
        // Writes the key that GameManager.InitUnlockElements reads, so this level shows as
        // unlocked in the menu.
        PlayerPrefs.SetInt(level, 1);
        SceneManager.LoadScene(level, LoadSceneMode.Single);
    }

    public void RestartLevel() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }

    void TimerFunction() {
        // Time.deltaTime is scaled, so the timer stops while timeScale is 0.
        m_iTimer += Time.deltaTime;
    }
}
