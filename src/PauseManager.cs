/*
 * Escape toggles the pause canvas and the pause state. Pause flips timeScale between 0 and 1 and
 * moves the audio mixer to the matching snapshot.
 */
using UnityEngine.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour {
    public AudioMixerSnapshot paused;
    public AudioMixerSnapshot unpaused;

    Canvas canvas;

    // Use this for initialization
    void Start()
    {
        canvas = GetComponent<Canvas>();
    }

    // Update is called once per frame
    void Update()
    {
        // Update still runs at timeScale 0, so Escape also unpauses.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            canvas.enabled = !canvas.enabled;
            Pause();
        }

    }

    public void Pause()
    {
        // Lowpass reads the new timeScale, so it must run after this flip.
        Time.timeScale = Time.timeScale == 0 ? 1 : 0;
        Lowpass();
    }

    void Lowpass()
    {
        if (Time.timeScale == 0)
        {
            paused.TransitionTo(.01f);
        }
        else
        {
            unpaused.TransitionTo(.01f);
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
