using MySqlConnector;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FortressBreaker
{
    /// <summary>
    /// Sits on the parent of the end screens and sends each level's result to the database
    /// (schema: level_results.sql).
    /// </summary>
    public class DBController : MonoBehaviour {
        [SerializeField]
        private string m_sConnectionString = "Server=localhost;Database=game_results;User ID=game;Password=game";

        [SerializeField]
        private LevelManager m_cLevelManager;

        /// <summary>
        /// Writes one row: the player's id, the level, the end screen shown, the seconds taken, the
        /// units left and the score. A failed write is logged and the level goes on.
        /// </summary>
        public void startTransmition(GameObject endScreen) {
            try {
                using (MySqlConnection connection = new MySqlConnection(m_sConnectionString)) {
                    connection.Open();
                    MySqlCommand command = new MySqlCommand("INSERT INTO level_results (user_id, level, end_screen, seconds_taken, units_left, score) VALUES (@userId, @level, @endScreen, @secondsTaken, @unitsLeft, @score)", connection);
                    command.Parameters.AddWithValue("@userId", GameManager.GameManagerRoot.m_gUserID.ToString());
                    command.Parameters.AddWithValue("@level", SceneManager.GetActiveScene().name);
                    command.Parameters.AddWithValue("@endScreen", endScreen.name);
                    command.Parameters.AddWithValue("@secondsTaken", m_cLevelManager.minusScoreTime);
                    command.Parameters.AddWithValue("@unitsLeft", m_cLevelManager.minions);
                    command.Parameters.AddWithValue("@score", m_cLevelManager.GetComponent<ScoreManager>().m_iScore);
                    command.ExecuteNonQuery();
                }
            } catch (MySqlException e) {
                Debug.Log("Level result not sent: " + e.Message);
            }
        }
    }
}
