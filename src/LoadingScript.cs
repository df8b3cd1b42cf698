/*
 * Fills a loading bar over loadingTime seconds, then hides itself and opens the second menu
 * through GameMenuModule.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour {
    [SerializeField]
    private float loadingTime;
    [SerializeField]
    private Image loadingBar;
    [SerializeField]
    private Text percent;

    GameMenuModule m_cGameMenuModule;

    void Start() {
        m_cGameMenuModule = gameObject.transform.parent.parent.GetComponent<GameMenuModule>();
        loadingBar.fillAmount = 0;
    }

    // Update is called once per frame
    void Update() {
        if (loadingBar.fillAmount <= 1) {
            // Example: a loadingTime of 2 adds 0.5 per second. Image clamps fillAmount to 1, so
            // the equality check below can be reached.
            loadingBar.fillAmount += (1.0f / loadingTime) * Time.deltaTime;
        }

        if (loadingBar.fillAmount == 1.0f) {
            gameObject.SetActive(false);
            m_cGameMenuModule.m_lGameMenus[1].SetActive(true);
            m_cGameMenuModule.SetActiveMenu();
        }

        percent.text = (loadingBar.fillAmount * 100).ToString("f0");
    }
}
