/*
 * Steps through the Tut1, Tut2 and World 1-1 tutorials. At each stage it checks which prompt
 * shows, when time is paused and resumed, and which UI and level objects appear. Progress is
 * driven by taps, clicks, destroying enemies or zeroing their health, and waits sized just past
 * each message's display time. Both Tut1 tests reach their next stage through TapRightUntil.
 */
using FortressBreaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Tut1 and Tut2 show their prompts in this text area, while World 1-1 uses the speech bubble.
    /// </summary>
    const string Text = "Tutorial/TextArea/Text";
    const string Bubble = "Tutorial/TextBubble/Text";

    // Taps at y 288 keep the formation's z; each at x 790 moves it 24 units right.
    void TapRightUntil(System.Func<bool> reached)
    {
        // Up to eight taps are made, each followed by at most 150 frames, stopping as soon as the
        // condition holds. The final assert fails the test if the condition never held.
        for (int tap = 0; tap < 8 && !reached(); tap++) {
            Run("tap 790 288");
            for (int frame = 0; frame < 150 && !reached(); frame++) Game.Wait(Game.FrameTime);
        }
        Assert.True(reached());
    }

    [Fact]
    public void Tut1WalksThroughMoveCaptainAndCapturePoint()
    {
        Open("Tut1");
        RectTransform hand = (RectTransform)Find("Tutorial/HandObjects/Hand").transform;
        Game.Wait(0.1f);
        Assert.InRange(hand.anchoredPosition.y, 0.5f, 19.5f);
        // The first tap answers the move prompt at once and clears the overlay, and the next
        // message follows about a second later.
        Run("tap 400 288");
        Assert.Equal("Good job!", TextOf(Text));
        Assert.False(Active("Tutorial/BlackOverlay"));
        Game.Wait(1.1f);
        Assert.StartsWith("This planet is under alien attack!", TextOf(Text));

        Transform formation = Find("Level/World/Players/PlayerFormation").transform;
        TapRightUntil(() => Active("Tutorial/CaptainArrow"));
        // Reaching the captain pauses time for about three seconds while its text shows, and the
        // formation then stands between x 70 and 77.
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("Destroy an entire enemy formation", TextOf(Text));
        Assert.InRange(formation.position.x, 70, 77);
        Game.Wait(3.1f);
        Assert.Equal(1, Time.timeScale);

        // Killing only the captain brings up the button prompt, and a second later time pauses
        // until the execute button is clicked.
        Run("set Level/Enemies/EnemyFormation/Captains/Captain EnemyHealth currentHealth 0");
        Game.Wait(0.2f);
        Assert.Equal("Tap the button!", TextOf(Text));
        Game.Wait(1);
        Assert.Equal(0, Time.timeScale);
        Run("click Tutorial/ExecuteButton");
        Assert.Equal(1, Time.timeScale);

        // Once the formation is gone, the text hides and the hand returns to prompt the next move.
        Run("destroy Level/Enemies/EnemyFormation");
        Game.Wait(1.2f);
        Assert.False(Active("Tutorial/TextArea"));
        Assert.True(Active("Tutorial/HandObjects/Hand"));

        TapRightUntil(() => Active("Tutorial/TextArea"));
        Assert.StartsWith("Capture and defend the point!", TextOf(Text));
        // Side pointers stay off during the capture prompt and come on, enabled, once that prompt
        // closes about four seconds later.
        Assert.False(Active("Camera/SidePointers"));
        Game.Wait(4.1f);
        Assert.False(Active("Tutorial/TextArea"));
        Assert.True(Active("Camera/SidePointers"));
        Assert.True(Get<UISideScreenUIPointers>("Camera/SidePointers").enabled);
    }

    [Fact]
    public void Tut1GoesOnToTheCapturePointWhenTheCaptainOrFormationGoesFirst()
    {
        // Each pass restarts the game so both orders start alike: first only the captain is
        // destroyed, then the whole formation.
        foreach (string gone in new[] { "/Captains/Captain", "" }) {
            Game.Start(DataPath);
            Open("Tut1");
            Run("destroy Level/Enemies/EnemyFormation" + gone);
            Game.Wait(0.1f);
            TapRightUntil(() => TextOf(Text).StartsWith("Capture and defend the point!"));
        }
    }

    [Fact]
    public void Tut2WalksThroughSummonDrawingAndFormation()
    {
        Open("Tut2");
        Assert.Equal("Find the enemy", TextOf(Text));
        Assert.False(Active("Level/Interactables/Objectives/CapturePoint"));
        Assert.False(Active("Camera/UI/SpawnUnitButtonBackgroundEdge"));
        // Before the drawing step a formation choice moves the tutorial on not at all.
        Run("click Camera/UI/FormationInterface/Shapes/Circle");

        Run("destroy Level/Enemies/EnemyFormation");
        Game.Wait(0.1f);
        Assert.True(Active("Camera/UI/SpawnUnitButtonBackgroundEdge"));
        Assert.StartsWith("In the lower left corner", TextOf(Text));
        // The summon hint pauses time across two texts for about 6.6 seconds, then closes, and the
        // formation hints follow about three seconds apart.
        Assert.Equal(0, Time.timeScale);
        Game.Wait(3.1f);
        Assert.Contains("the meter will fill", TextOf(Text));
        Game.Wait(3.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("Tutorial/TextArea"));
        Game.Wait(1.1f);
        Assert.Equal("Tap and drag to adjust your formation.", TextOf(Text));
        Game.Wait(3.1f);
        Assert.Equal("Some formations favour certain battles.", TextOf(Text));
        Game.Wait(3);
        Assert.Equal("Tap and drag a line now", TextOf(Text));
        Game.Wait(0.5f);
        // Half a second into the drawing prompt, the dotted line's fill is strictly between empty
        // and full.
        Assert.InRange(Get<Image>("Tutorial/DottedLine").fillAmount, 0.01f, 0.99f);

        // A formation choice during the drawing step completes it, and the capture point stays
        // hidden until the next message three seconds later.
        Run("click Camera/UI/FormationInterface/Shapes/Wedge");
        Game.Wait(0.2f);
        Assert.Equal("Well done commander!", TextOf(Text));
        Assert.False(Active("Tutorial/DottedLine"));
        Assert.False(Active("Level/Interactables/Objectives/CapturePoint"));
        Game.Wait(3.1f);
        Assert.StartsWith("Change your formation often", TextOf(Text));
        Assert.True(Active("Level/Interactables/Objectives/CapturePoint"));
    }

    [Fact]
    public void World11WalksThroughClickWayPointAndSwitch()
    {
        Open("World 1-1");
        Assert.False(Get<CameraFollow>("Camera").enabled);
        Assert.False(Active("Tutorial/SwitchButton"));
        Assert.False(Active("Camera/UI/FormationInterface/Shapes"));
        Assert.False(Active("Camera/UI/FormationInterface/Distributions"));
        Assert.False(Active("Tutorial/TutorialPoints"));
        Assert.False(Get<Renderer>("Level/World/Players/SecondFormation/Unit 0").enabled);
        // Bubble messages advance every four seconds on their own, except where a tap, a waypoint
        // or a click is awaited.
        Assert.Equal("Message 0", TextOf(Bubble));
        Game.Wait(4.1f);
        Assert.Equal("Message 1", TextOf(Bubble));
        Game.Wait(4);
        Assert.Equal("Message 2", TextOf(Bubble));

        // Message 2 waits for a tap and advances as soon as it comes, and Message 4 shows the
        // tutorial points.
        Run("tap 400 200");
        Assert.Equal("Message 3", TextOf(Bubble));
        Game.Wait(4.1f);
        Assert.Equal("Message 4", TextOf(Bubble));
        Assert.True(Active("Tutorial/TutorialPoints"));

        // The waypoint at z 30 starts step 3 when a soldier enters it.
        Run("tap 400 525");
        // The loop ends once the waypoint object is destroyed, with a cap of 300 frames.
        for (int frame = 0; frame < 300 && Game.Find("Tutorial/WayPoints/WayPoint") != null; frame++) Game.Wait(Game.FrameTime);
        Assert.Equal("Message 5", TextOf(Bubble));
        Assert.True(Active("Tutorial/SwitchButton"));
        // The switch button shows at Message 5 but refuses clicks until Message 9, which comes
        // four messages, or sixteen seconds, later.
        Assert.Equal("Tutorial/SwitchButton is not clickable", Run("click Tutorial/SwitchButton"));
        Game.Wait(16.1f);
        Assert.Equal("Message 9", TextOf(Bubble));

        Run("click Tutorial/SwitchButton");
        Assert.Equal("Message 10", TextOf(Bubble));
        Game.Wait(4.1f);
        // A second click does not start the sequence again.
        Run("click Tutorial/SwitchButton");
        Assert.Equal("Message 11", TextOf(Bubble));
        // From Message 11, five messages at four seconds each reach Message 16, which turns on
        // camera follow and both formation panels, and the bubble closes four seconds after that.
        Game.Wait(20.2f);
        Assert.Equal("Message 16", TextOf(Bubble));
        Assert.True(Get<CameraFollow>("Camera").enabled);
        Assert.True(Active("Camera/UI/FormationInterface/Shapes"));
        Assert.True(Active("Camera/UI/FormationInterface/Distributions"));
        Assert.True(Active("Tutorial/TextBubble"));
        Game.Wait(4.1f);
        Assert.False(Active("Tutorial/TextBubble"));
    }
}
