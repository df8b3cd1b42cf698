/*
 * Plays the World 1-2 level through taps, sent messages, field sets and frame-stepped waits. It
 * checks camera following and screen flashes, where arriving objects are parented, timed enemy
 * spawns, turret tracking, the summon meter and button pulses, the score marker's flight, the
 * side-screen pointers and the inspector previews. Most tests open the level by name and then
 * wait, so the asserted numbers depend on that level's layout and timings. Near compares vectors
 * and takes an optional tolerance as its third argument. Loops that step one frame at a time have
 * a cap, so a missed event fails an assertion instead of hanging.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void TheCameraFollowsFlashesAndSortsArrivals()
    {
        Open("World 1-2");
        Transform camera = Find("Camera").transform;
        // A tap right of centre moves the formation, and four seconds later the camera should sit
        // 25 above and 20 behind it.
        Run("tap 790 288");
        Game.Wait(4);
        Near(Find("Level/World/Players/PlayerFormation").transform.position + new Vector3(0, 25, -20), camera.position);

        // Each flash colour shows one frame after its message: red has the green channel low and
        // white has it high. Within a second the alpha has faded to zero.
        Run("send Level FlashRed");
        Game.Wait(Game.FrameTime);
        Assert.InRange(Get<Image>(Ui + "/Flash").color.r, 0.9f, 1);
        Assert.InRange(Get<Image>(Ui + "/Flash").color.g, 0, 0.1f);
        Run("send Level FlashWhite");
        Game.Wait(Game.FrameTime);
        Assert.InRange(Get<Image>(Ui + "/Flash").color.g, 0.9f, 1);
        Game.Wait(1);
        Assert.Equal(0, Get<Image>(Ui + "/Flash").color.a);

        Vector3 before = camera.position;
        // Arrivals are sorted by kind: players go under World/Players, enemies under Enemies
        // (keeping their Wave or Phase parent), and crates under Interactables/Objectives. Only
        // the reinforcement gets a wait, because the camera needs time to swing left toward it;
        // the others are asserted with no wait.
        Run("send Level assignObject Arrivals/Reinforcement");
        Game.Wait(0.04f);
        Assert.NotNull(Game.Find("Level/World/Players/Reinforcement"));
        Assert.True(camera.position.x < before.x - 5, "the camera follows the new player too");
        Run("send Level assignObject Arrivals/Raider");
        Run("send Level assignObject Arrivals/Wave/WaveUnit");
        Run("send Level assignObject Arrivals/Phase/PhaseUnit");
        Run("send Level assignObject Arrivals/Crate");
        Assert.NotNull(Game.Find("Level/Enemies/Raider"));
        Assert.NotNull(Game.Find("Level/Enemies/Wave/WaveUnit"));
        Assert.NotNull(Game.Find("Level/Enemies/Phase/PhaseUnit"));
        Assert.NotNull(Game.Find("Level/Interactables/Objectives/Crate"));
    }

    [Fact]
    public void EnemiesSpawnInColumnsASecondIn()
    {
        Open("World 1-2");
        Game.Wait(0.5f);
        // At half a second only the pre-placed child is under Enemies, and by 1.1 seconds seven
        // spawned units follow it.
        Assert.Equal(1, Find("Level/Enemies").transform.childCount);
        Game.Wait(0.6f);
        // Skip(1) drops the pre-placed child so that the array indices match the spawn order.
        Transform[] spawned = Find("Level/Enemies").transform.Cast<Transform>().Skip(1).ToArray();
        Assert.Equal(new[] { "EnemySoldier(Clone)", "EnemySoldier(Clone)", "EnemySoldier(Clone)", "EnemySoldier(Clone)", "EnemySoldier(Clone)", "EnemyArcher(Clone)", "EnemyArcher(Clone)" },
            spawned.Select(unit => unit.name).ToArray());
        // Columns step 2 in x and rows step 2 in z from (40, 0, 60). The five soldiers fill x 40
        // with three and x 42 with two, and the two archers start a new column at x 44.
        Vector3[] expected = { new Vector3(40, 0, 60), new Vector3(40, 0, 62), new Vector3(40, 0, 64), new Vector3(42, 0, 60), new Vector3(42, 0, 62), new Vector3(44, 0, 60), new Vector3(44, 0, 62) };
        for (int i = 0; i < expected.Length; i++) Near(expected[i], spawned[i].position);
    }

    [Fact]
    public void TheTurretTracksInRangeOnlyWhileAlive()
    {
        Open("World 1-2");
        Game.Wait(0.04f);
        TurretTracking turret = Get<TurretTracking>("Level/World/TurretBase/Turret");
        LineRenderer line = Get<LineRenderer>("Level/World/TurretBase/Turret");
        GameObject reticle = Find("FocusReticle(Clone)");
        // While the player is in range, the line runs from (0, 3, 25) to the target at (-1, 0, 0),
        // and the reticle sits on the same target point.
        Assert.True(turret.IsPlayerInRange);
        Near(new Vector3(0, 3, 25), line.GetPosition(0));
        Near(new Vector3(-1, 0, 0), line.GetPosition(1));
        Assert.True(reticle.activeSelf);
        Near(new Vector3(-1, 0, 0), reticle.transform.position);

        // Moving the formation out of range clears the flag, pulls the line's end back to the
        // origin and hides the reticle, but the line stays enabled.
        Run("tap 400 10");
        Game.Wait(3);
        Assert.False(turret.IsPlayerInRange);
        Near(Vector3.zero, line.GetPosition(1));
        Assert.False(reticle.activeSelf);
        Assert.True(line.enabled);

        Run("tap 400 525");
        Game.Wait(3);
        Assert.True(turret.IsPlayerInRange);
        // Zero health on the turret base disables the line and the reticle and clears the range
        // flag, even though the player is back in range.
        Run("set Level/World/TurretBase EnemyHealth currentHealth 0");
        Game.Wait(Game.FrameTime);
        Assert.False(line.enabled);
        Assert.False(reticle.activeSelf);
        Assert.False(turret.IsPlayerInRange);
    }

    [Fact]
    public void AFullMeterSummonsSoldiers()
    {
        // Emptied before the button's Start, it keeps its size and colour.
        Run("send Menu LoadScene World 1-2");
        Game.Wait(Game.FrameTime);
        Run("send " + Summon + " ResetMeterToZero");
        Game.Wait(Game.FrameTime);
        Assert.Equal(Vector3.one, Find(Summon).transform.localScale);
        Assert.Equal(Color.white, Get<Image>(Summon).color);
        Game.Wait(1);
        // One second after being emptied, the meter is about half full, so it refills in about two
        // seconds and the button stays disabled until then.
        Assert.InRange(Get<Image>(Ui + "/SpawnUnitButtonBackgroundEdge/MeterFill").fillAmount, 0.4f, 0.6f);
        Assert.False(Get<Button>(Summon).interactable);
        Game.Wait(1.2f);
        // Right after filling, the glow and shockwave show and the button is enabled, pulsing
        // larger than 1.05 and blinking with red below 0.5.
        Assert.True(Active(Ui + "/SpawnUnitButtonBackgroundEdge/MeterFill/ScoreMeterGlow"));
        Assert.True(Active(Ui + "/SpawnUnitButtonBackgroundEdge/MeterFill/Shockwave"));
        Assert.True(Get<Button>(Summon).interactable);
        Assert.True(Find(Summon).transform.localScale.x > 1.05f, "the button pulses");
        Assert.True(Get<Image>(Summon).color.r < 0.5f, "the button blinks dark");
        Game.Wait(0.2f);
        Assert.True(Find(Ui + "/SpawnUnitButtonBackgroundEdge/MeterFill/Shockwave").transform.localScale.x > 0.9f);

        // The click spends the full meter at once: the fill returns to zero, the button disables,
        // the glow hides and the scale resets to one.
        Run("click " + Summon);
        Assert.Equal(0, Get<Image>(Ui + "/SpawnUnitButtonBackgroundEdge/MeterFill").fillAmount);
        Assert.False(Get<Button>(Summon).interactable);
        Assert.False(Active(Ui + "/SpawnUnitButtonBackgroundEdge/MeterFill/ScoreMeterGlow"));
        Assert.Equal(Vector3.one, Find(Summon).transform.localScale);
        // Full again within the same blink, the earlier blink does not turn it light early.
        Run("send " + Summon + " ActivateMeterFullBehaviour");
        Game.Wait(0.1f);
        // A tenth of a second after the refill, the summon has brought both the unit counter and
        // the slot count to nine.
        Assert.Equal("Units: 9", TextOf(Ui + "/Units"));
        Assert.Equal(9, Find(Slots).transform.childCount);
        Game.Wait(0.7f);
        Assert.True(Get<Image>(Summon).color.r < 0.5f, "one blink at a time");
        Game.Wait(2.2f);
        // About three seconds later the seventh soldier has reached its slot's local position, to
        // within 0.1.
        Near(Find(Slots).transform.GetChild(6).localPosition, Find(Soldiers).transform.GetChild(6).localPosition, 0.1f);
    }

    [Fact]
    public void TheScoreMarkerRisesThenPulsesTheSummonButton()
    {
        Open("World 1-2");
        // The debug fill flag is cleared so that the button's first pulse comes from the marker.
        Run("set " + Summon + " UIScoreMeterScript m_bMeterFillDebugEnabled false");
        Transform marker = Find("Level/World/ScoreMarker").transform;
        Game.Wait(0.5f);
        Assert.InRange(marker.position.z, 7, 8);
        Transform button = Find(Summon).transform;
        float largest = 0;
        Vector3 last = marker.position;
        // The loop steps up to 500 frames until the button first scales past 1.0001. The null
        // check uses Unity's destroyed-object equality, so last keeps the marker's final position.
        for (int frame = 0; frame < 500 && button.localScale.x <= 1.0001f; frame++) {
            if (marker != null) last = marker.position;
            Game.Wait(Game.FrameTime);
        }
        Assert.True(Game.Find("Level/World/ScoreMarker") == null, "the marker is destroyed on arrival");
        // The summon button is a screen point, so the marker homes in under the camera.
        Vector3 camera = Find("Camera").transform.position;
        Near(new Vector3(camera.x, 0, camera.z), new Vector3(last.x, 0, last.z), 2.5f);
        // Thirty more frames catch the pulse peak, expected between 1.19 and 1.23, and its
        // settling back near one with the very fast pulse off.
        for (int frame = 0; frame < 30; frame++) {
            Game.Wait(Game.FrameTime);
            largest = System.Math.Max(button.localScale.x, largest);
        }
        Assert.InRange(largest, 1.19f, 1.23f);
        Assert.InRange(button.localScale.x, 0.97f, 1.0001f);
        Assert.False(Get<UIButtonBehaviour>(Summon).m_bVeryFastPulseActive);
    }

    [Fact]
    public void SidePointersPointAtTrackedObjects()
    {
        Open("World 1-2");
        Game.Wait(3);
        // Icons are found by clone name among the direct children. Two objects are tracked: the
        // first icon is red and the second is white.
        Transform[] icons = Find(Ui).transform.Cast<Transform>().Where(child => child.name == "PointerIcon(Clone)").ToArray();
        Assert.Equal(2, icons.Length);
        Near(new Vector2(375, 225), ((RectTransform)icons[0]).anchoredPosition, 5);
        Near(new Vector2(375, 25), ((RectTransform)icons[1]).anchoredPosition, 5);
        Assert.Equal(Color.red, icons[0].GetChild(0).GetChild(0).GetComponent<Image>().color);
        Assert.Equal(Color.white, icons[1].GetChild(0).GetChild(0).GetComponent<Image>().color);
        // The white icon's arrow and the compass share a z rotation of about 80 degrees.
        Assert.InRange(icons[1].GetChild(0).GetChild(0).localRotation.eulerAngles.z, 79, 82);
        Assert.InRange(Find(Ui + "/Compass").transform.rotation.eulerAngles.z, 79, 82);

        // Destroying the tracked scout hides its icon within a tenth of a second.
        Run("destroy Level/Enemies/EnemyScout");
        Game.Wait(0.1f);
        Assert.False(icons[0].gameObject.activeSelf);
        // Raising the hide distance to 500 hides the remaining icon, and lowering it to 15 shows
        // it again, each within a tenth of a second.
        Run("set Camera/SidePointers UISideScreenUIPointers m_fDistanceToHide 500");
        Game.Wait(0.1f);
        Assert.False(icons[1].gameObject.activeSelf);
        Run("set Camera/SidePointers UISideScreenUIPointers m_fDistanceToHide 15");
        Game.Wait(0.1f);
        Assert.True(icons[1].gameObject.activeSelf);
    }

    [Fact]
    public void TheInspectorPreviewsAnimationAndParticles()
    {
        Open("World 1-2");
        // Setting normalizedTime previews at once: the animator's state and time and the particle
        // system's time are read back with no wait.
        Run("set Level/World/UFO RandomAnimationPoint normalizedTime 0.25");
        Assert.Equal("ufo_float", Get<Animator>("Level/World/UFO").stateName);
        Assert.Equal(0.25f, Get<Animator>("Level/World/UFO").normalizedTime);
        Run("set Level/World/Smoke RandomParticlePoint normalizedTime 0.5");
        Assert.Equal(0.5f, Get<ParticleSystem>("Level/World/Smoke").time);
    }
}
