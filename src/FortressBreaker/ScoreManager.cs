using UnityEngine;

namespace FortressBreaker
{
    /// <summary>
    /// The level's score: points for each unit left, less the seconds taken, never below 0.
    /// </summary>
    public class ScoreManager : MonoBehaviour {
        [SerializeField]
        private int m_iPointsPerUnit;

        public int m_iScore {
            get {
                LevelManager levelManager = GetComponent<LevelManager>();
                return Mathf.Max(0, levelManager.minions * m_iPointsPerUnit - levelManager.minusScoreTime);
            }
        }
    }
}
