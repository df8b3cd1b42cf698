/*
 * Holds game-wide progress in a lazily created singleton reached through GameManagerRoot. It keeps
 * a map of level names to unlock flags, a score list, a high score and a generated user id, and
 * InitUnlockElements refreshes the flags from PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager {
    private bool DebugLog = false;

    public byte m_bBackMenuPressed = 0;

    Guid UserID;

    /// <summary>
    /// GameMenuModule treats only a value of 1 as unlocked.
    /// </summary>
    Dictionary<string, byte> m_lGameLevelsUnlocked = new Dictionary<string, byte>() { { "Tut1", 1}, { "Tut2", 0}, {"World 1-1", 0 }, {"World 1-2", 0 }, { "World 1-3", 0} , { "World 2-1", 0} , { "World 2-2", 0} };
    float[] m_iScoreList = new float[4];
    float highScore;

    static GameManager gameManagerRoot;

    private GameManager() {
    }

    public Guid m_gUserID {
        get {
            // The id is created on first read and kept for as long as the singleton lives.
            if (UserID == Guid.Empty) {
                 UserID = Guid.NewGuid();
            }
            return UserID;
        }
    }

    public Dictionary<string, byte> gameLevelsUnlocked {
        get { return m_lGameLevelsUnlocked; }
    }

    public float[] scoreList {
        get { return m_iScoreList; }

    }

    public float m_iScore {
        get { return highScore; }
        set { highScore = value; }
    }

    public static GameManager GameManagerRoot {
        get
        {
            if (gameManagerRoot == null)
            {
                gameManagerRoot = new GameManager();
            }

            return gameManagerRoot;
        }
    }

    void Start() {
       
    }

    public void InitUnlockElements() {
        List<String> DebugLevelList = new List<string>() { "Tut1", "Tut2" , "World 1-1", "World 1-2", "World 1-3", "World 2-1", "World 2-2" };
        for (int i = 0; i < gameLevelsUnlocked.Count; i++) {
            // PlayerPrefs.GetInt returns 0 for a missing key, so levels never saved stay locked.
            // Convert.ToByte throws OverflowException for stored values outside 0 to 255.
            GameManagerRoot.gameLevelsUnlocked[DebugLevelList[i]] = Convert.ToByte(PlayerPrefs.GetInt(DebugLevelList[i]));
        }
    }
}
