/*
 * Plays levels end to end through the host. Each test opens a level from the menu and advances
 * game time with Game.Wait. It acts through the text commands that Run passes on: send, click,
 * key, tap and destroy. It then checks HUD and end-screen texts, the active scene, Time.timeScale,
 * the mixer snapshot, soldier and slot positions, and the single database row written for the run.
 */
using Assets;
using FortressBreaker;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void TheHudCountsTimeAndUnits()
    {
        Open("World 1-2");
        Game.Wait(61.5f);
        // Time shows as m:ss in whole seconds, so 61.5 s reads 1:01.
        Assert.Equal("1:01", TextOf(Ui + "/Timer"));
        Assert.Equal("Units: 6", TextOf(Ui + "/Units"));
        Run("destroy " + Soldiers + "/Soldier 2");
        // The destroy is only queued, so the test waits a little before it expects the HUD to
        // count five.
        Game.Wait(0.06f);
        Assert.Equal("Units: 5", TextOf(Ui + "/Units"));
    }

    [Fact]
    public void NoSoldierLeftIsGameOverSentOnce()
    {
        Open("World 2-1");
        Game.Wait(3);
        // Destroying the Soldiers parent removes all six soldiers at once.
        Run("destroy " + Soldiers);
        Game.Wait(0.1f);
        Assert.True(Active("EndScreens/GameOver/Defeated"));
        Assert.False(Get<AudioSource>("Camera").isPlaying);
        // Game over stops the music and freezes time.
        Assert.Equal(0, Time.timeScale);
        Game.Wait(1);
        // The extra second of waiting comes before the row is read. The row holds 0 units, score 0
        // and the 3 s played before the soldiers went.
        Assert.Equal(new[] { 0, 0, 3 }, OnlyRow("World 2-1", "GameOver"));
    }

    [Fact]
    public void LevelCompletedShowsTheResultAndSendsIt()
    {
        Open("World 2-2");
        Game.Wait(5.1f);
        // No wait follows, so the end screen must be filled in during the send itself.
        Run("send Level LevelCompleted EndScreens/Success");
        Assert.Equal("Own units left: 6", TextOf("EndScreens/Success/UnitsRemaining"));
        Assert.Equal("Time it took to complete: 0:05", TextOf("EndScreens/Success/Time"));
        // The row repeats the screen: 6 units, score 595 and 5 s, which is 5.1 s cut to whole
        // seconds.
        Assert.Equal("Score: 595", TextOf("EndScreens/Success/ScoreCount"));
        Assert.False(Get<AudioSource>("Camera").isPlaying);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { 6, 595, 5 }, OnlyRow("World 2-2", "Success"));
    }

    [Fact]
    public void EndScreenButtonsGoOnReturnAndRestart()
    {
        Open("Tut1");
        Run("send Level LevelCompleted EndScreens/Success");
        Run("click EndScreens/Success/NextLevel");
        // The scene load happens at the end of the frame, so one frame must pass before Tut2 is
        // active.
        Game.Wait(Game.FrameTime);
        Assert.Equal("Tut2", SceneManager.GetActiveScene().name);
        // Finishing Tut1 stores Tut2 as 1 in PlayerPrefs, and level select later shows its toggle
        // as interactable.
        Assert.Equal(1, PlayerPrefs.GetInt("Tut2"));

        Run("send Level LevelCompleted EndScreens/Success");
        Run("click EndScreens/Success/Restart");
        Game.Wait(0.1f);
        Assert.Equal("Tut2", SceneManager.GetActiveScene().name);
        // Restart stays in Tut2 but must set time running again and hide the end screens.
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("EndScreens"));

        Run("send Level LevelCompleted EndScreens/Success");
        Run("click EndScreens/Success/ReturnToMenu");
        Game.Wait(2.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Run("click Menu/MainMenuCanvas/LevelSelect");
        Assert.True(Get<Toggle>("Menu/LevelSelectCanvas/Levels/Tut2").interactable);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Open("World 1-2");
        Run("key Escape");
        Assert.True(Get<Canvas>("PauseMenu").enabled);
        Assert.Equal(0, Time.timeScale);
        // Escape switches the pause canvas, the time scale and the mixer snapshot together.
        Assert.Equal("Paused", AudioMixerSnapshot.current.name);
        Run("key Escape");
        Assert.False(Get<Canvas>("PauseMenu").enabled);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Unpaused", AudioMixerSnapshot.current.name);
        Run("click " + Ui + "/PauseButton");
        Assert.Equal(0, Time.timeScale);
        // The HUD pause button freezes time without showing the pause menu canvas.
        Assert.False(Get<Canvas>("PauseMenu").enabled);
        Run("click PauseMenu/QuitButton");
        // Quit only sets the host's quitRequested flag.
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void AFormationButtonLaysTheSoldiersOut()
    {
        Open("World 1-2");
        Run("click " + Ui + "/FormationInterface/Shapes/Line");
        Game.Wait(3);
        // Heaviest first: soldiers 0 and 3 weigh 3, 2 and 5 weigh 2, 1 and 4 weigh 1.
        float[] expectedX = { -5, 3, -1, -3, 5, 1 };
        // The Line slots run from x = -5 to 5, 2 apart. Heaviest first with ties by index gives
        // the order 0, 3, 2, 5, 1, 4, so soldier 0 is at -5 and soldier 4 is at 5.
        for (int i = 0; i < 6; i++)
            Near(new Vector3(expectedX[i], 0, 0), Find(Soldiers + "/Soldier " + i).transform.localPosition);
    }

    // Each shape's slots for six soldiers, and the light-to-heavy order that reverses who takes them.
    [Fact]
    public void ShapesAndOrderGiveTheSlots()
    {
        Open("World 1-2");
        string shapes = Ui + "/FormationInterface/Shapes/";
        Run("click " + shapes + "Square");
        // Slots move as soon as a shape is clicked, so no wait is needed here, while soldiers need
        // time to walk to them. Child index is the slot index.
        Near(new Vector3(2, 0, -2), Find(Slots).transform.GetChild(5).localPosition);
        Run("click " + shapes + "Triangle");
        Near(new Vector3(-2, 0, -4), Find(Slots).transform.GetChild(3).localPosition);
        Run("click " + shapes + "Echelon");
        Near(new Vector3(10, 0, -10), Find(Slots).transform.GetChild(5).localPosition);
        Run("click " + shapes + "Circle");
        Near(new Vector3(0, 0, -2), Find(Slots).transform.GetChild(3).localPosition);
        Run("click " + shapes + "Stripe");
        Near(new Vector3(0, 0, -10), Find(Slots).transform.GetChild(5).localPosition);
        Run("click " + shapes + "Wedge");
        Near(new Vector3(-4, 0, -4), Find(Slots).transform.GetChild(3).localPosition);
        Run("click " + shapes + "Crescent");
        Near(new Vector3(-2.07f, 0, 3.58f), Find(Slots).transform.GetChild(0).localPosition);
        Run("click " + Ui + "/FormationInterface/Distributions/LightToHeavy");
        Run("click " + shapes + "Line");
        Game.Wait(3);
        // Light to heavy, with ties by index, fills the same slots in the order 1, 4, 2, 5, 0, 3.
        // For example, soldier 1 is at -5 and soldier 3 is at 5.
        float[] expectedX = { 3, -5, -1, 5, -3, 1 };
        for (int i = 0; i < 6; i++)
            Near(new Vector3(expectedX[i], 0, 0), Find(Soldiers + "/Soldier " + i).transform.localPosition);
    }

    [Fact]
    public void ATapMovesTheFormationAndTheSoldiersTurnToTheLeader()
    {
        Open("World 1-2");
        Transform formation = Find("Level/World/Players/PlayerFormation").transform;
        Run("tap 790 288");
        // Right after the tap, the leader already faces +x (yaw 90), before anything has moved.
        Near(new Vector3(0, 90, 0), Find(Soldiers + "/Soldier 0").transform.rotation.eulerAngles, 3);
        Game.Wait(4);
        // Within 4 s the formation reaches x = 24, within half a unit.
        Near(new Vector3(24, 0, 0), formation.position, 0.5f);
        Quaternion heading = Find(Soldiers + "/Soldier 0").transform.rotation;
        // Each soldier turns to within a degree of the leader and is counted once.
        for (int i = 0; i < 6; i++) {
            Assert.InRange(Quaternion.Angle(heading, Find(Soldiers + "/Soldier " + i).transform.rotation), 0, 1);
            Assert.Equal(1, Get<Assets.Scripts.Soldier>(Soldiers + "/Soldier " + i).objectsAcountedFor);
        }

        // A tap that hits nothing moves nothing.
        Vector3 before = formation.position;
        // The ground is removed first so that the next tap has nothing to hit, and one frame lets
        // the queued destroy take effect.
        Run("destroy Level/World/Ground");
        Game.Wait(Game.FrameTime);
        Run("tap 790 590");
        Game.Wait(1);
        Near(before, formation.position);
    }
}
