using System;
using System.IO;
using MySqlConnector;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start's own scenes as the start does: each test from a fresh run and its own data
/// folder.
/// </summary>
public abstract class GameTest
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

    protected GameTest()
    {
        Game.Start(DataPath);
    }

    /// <summary>
    /// Opens a level from the menu, as GameMenuModule does, and runs its first frame.
    /// </summary>
    protected void Open(string level)
    {
        Run("send Menu LoadScene " + level);
        Game.Wait(0.04f);
        Assert.Equal(level, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    protected static string Run(string command)
    {
        string result = Game.Run(command);
        Assert.DoesNotContain("no object at", result);
        return result;
    }

    protected static GameObject Find(string path)
    {
        GameObject found = Game.Find(path);
        Assert.True(found != null, "no object at " + path);
        return found;
    }

    protected static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

    protected static string TextOf(string path) { return Get<Text>(path).text; }

    protected static bool Active(string path) { return Find(path).activeInHierarchy; }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    protected const string Soldiers = "Level/World/Players/PlayerFormation/Soldiers";
    protected const string Slots = "Level/World/Players/PlayerFormation/Slots";
    protected const string Ui = "Camera/UI";
    protected const string Summon = "Camera/UI/SpawnUnitButtonBackgroundEdge/MeterFill/SummonButton";

    /// <summary>
    /// The one row that DBController wrote for this run's player, that level and that end
    /// screen: units left, score and seconds taken.
    /// </summary>
    protected static int[] OnlyRow(string level, string endScreen)
    {
        using (MySqlConnection connection = new MySqlConnection("Server=localhost;Database=game_results;User ID=game;Password=game")) {
            connection.Open();
            MySqlCommand command = new MySqlCommand("SELECT units_left, score, seconds_taken FROM level_results WHERE user_id = @userId AND level = @level AND end_screen = @endScreen", connection);
            command.Parameters.AddWithValue("@userId", GameManager.GameManagerRoot.m_gUserID.ToString());
            command.Parameters.AddWithValue("@level", level);
            command.Parameters.AddWithValue("@endScreen", endScreen);
            using (MySqlDataReader rows = command.ExecuteReader()) {
                Assert.True(rows.Read());
                int[] row = { rows.GetInt32(0), rows.GetInt32(1), rows.GetInt32(2) };
                Assert.False(rows.Read());
                return row;
            }
        }
    }
}
