/*
 * Drives the main menu. Start treats each child of this object as a menu canvas and shows only the
 * first. It maps each selectable direct child of a menu to that menu's Canvas, then locks level
 * buttons from the saved unlock flags. Navigation uses a three-slot timeline: slot 0 is the menu
 * to go back to, slot 1 the one showing, and slot 2 is scratch during a switch. SetActiveMenu
 * rebuilds slot 1 from whichever menu is active, and LoadingScript also calls it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMenuModule : MonoBehaviour {
    public bool m_bAntiAliasing { get; set; }
    public bool m_bAmbientOcclusion { get; set; }
    [SerializeField] AudioSource m_aMenuMusic { get; set; }
    GameObject m_cLastButtonPressed { get; set; }
    [SerializeField] private GameObject m_cLoadingOverlay;
    [SerializeField] private GameObject m_cGameButtons;
    private enum Language { English, Dutch }

    private GameObject[] m_lMenuTimeline;
    public List<GameObject> m_lGameMenus;
    public Dictionary<GameObject, Canvas> m_lMenuButtons;

    private void Awake() {
    }

    // Use this for initialization
    void Start() {
        m_lMenuTimeline = new GameObject[3];

        // Tutorial always unlocked, for testing
        PlayerPrefs.SetInt("Tut1", 1);

        // Add all Game Menus to the list and hide those that have to be hidden
        // being Options and LevelSelect
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            // Child order matters: index 0 is the starting menu and index 1 is the one
            // LoadingScript opens.
            m_lGameMenus.Add(gameObject.transform.GetChild(i).gameObject);
            if (i == 0) {
                // At start there is no earlier menu, so the first menu is both the back target and
                // the current menu.
                m_lMenuTimeline[0] = gameObject.transform.GetChild(i).gameObject;
                m_lMenuTimeline[1] = gameObject.transform.GetChild(i).gameObject;
            } else {
                gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        //After finding all the Canvases and adding them, find the button sets inside and link them to their respective menu canvas
        m_lMenuButtons = new Dictionary<GameObject, Canvas>();
        for (int i = 0; i < m_lGameMenus.Count; i++) {
            Canvas tmpCanvas = m_lGameMenus[i].GetComponent<Canvas>();
            foreach (Transform btnTransform in m_lGameMenus[i].transform) {
                if (btnTransform.gameObject.GetComponent<Selectable>() != null) {

                    m_lMenuButtons.Add(btnTransform.gameObject, tmpCanvas);

                }
            }
        }

        UnlockLevelChecker();
    }

    private void UnlockLevelChecker() {
        GameManager.GameManagerRoot.InitUnlockElements();

        foreach (Transform game_instance in m_cGameButtons.transform) {
            // Buttons are matched to levels by GameObject name, and a button with no matching
            // entry is left as it is.
            if (GameManager.GameManagerRoot.gameLevelsUnlocked.ContainsKey(game_instance.name)) {
                bool gameUnlocked = false;
                byte levelData = GameManager.GameManagerRoot.gameLevelsUnlocked[game_instance.name];
                if (levelData == 1) {
                    gameUnlocked = true;
                }
                else {
                    // A locked level loses the image on its button's first grandchild, and its
                    // Toggle stops responding.
                    game_instance.GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
                }
                game_instance.GetComponent<Toggle>().interactable = gameUnlocked;
            }
        }
    
    }

    private void Update() {

    }

    public void OnMenuButtonClicked(Canvas C) {
        // Added because one of the timeline elements always needs to act as a backbutton;
        GameObject backbutton;
        foreach (Transform child in m_lMenuTimeline[1].transform) {

            // A child matches when the target canvas name contains the child's name. Quitting also
            // needs both names to contain "Quit".
            if (C.gameObject.name.Contains(child.name)) {
                backbutton = child.gameObject;
                if (backbutton.name.Contains("Quit") && C.gameObject.name.Contains("Quit")) {
                    QuitApplication();
                }
            }
            else if (C.gameObject == m_lMenuTimeline[1] && child.name.Contains("Back")) {
                m_lMenuTimeline[1].SetActive(false);
                m_lMenuTimeline[0].SetActive(true);
                SetActiveMenu();
                return;
            }
        }

        m_lMenuTimeline[2] = C.gameObject;
        m_lMenuTimeline[1].SetActive(false);
        m_lMenuTimeline[2].SetActive(true);

        // After the shift, slot 0 holds the menu just left, so history is one step deep.
        m_lMenuTimeline[0] = m_lMenuTimeline[1];
        m_lMenuTimeline[1] = C.gameObject;
        m_lMenuTimeline[2] = null;
    }

    public void LoadScene(string level) {
        if (m_cLoadingOverlay != null) {
            m_cLoadingOverlay.SetActive(true);
        }
        SceneManager.LoadScene(level);
    }

    public void OnSettingSelected(Toggle B) {
        if (B.gameObject.name.Contains("Anti-aliasing")) {
            // Each call flips the flag instead of reading the Toggle, so the flag tracks the
            // toggle only if every change goes through here.
            m_bAntiAliasing = !m_bAntiAliasing;
        }
        if (B.gameObject.name.Contains("ScreenSpaceAmbientOcclusion")) {
            m_bAmbientOcclusion = !m_bAmbientOcclusion;
        }
    }

    private void QuitApplication() {
        Application.Quit();
    }

    public void SetActiveMenu() {
        foreach (GameObject menu in m_lGameMenus) {
            if (menu.activeInHierarchy) {
                // If several menus are active, the last one in list order becomes current.
                m_lMenuTimeline[1] = menu;
            }
        }

        Debug.Log("Active menu set: " + m_lMenuTimeline[1]);
    }

}
