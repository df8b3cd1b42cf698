/*
 * Drives the menu scene with scripted waits, clicks and object lookups, and checks the loading
 * bar, canvas switching, settings toggles, level unlocks and level loading. After the first test,
 * each test waits 2.2 seconds before clicking, because the main menu is inactive until loading
 * ends, about two seconds in. Clicks are text commands sent through Run. Its returned string
 * reports a refused click. Results are read back by object path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    const string Main = "Menu/MainMenuCanvas";
    /// <summary>
    /// Level toggles under this parent use the same names as the PlayerPrefs keys that the unlock
    /// test writes.
    /// </summary>
    const string Levels = "Menu/LevelSelectCanvas/Levels";

    [Fact]
    public void LoadingFillsTheBarThenShowsTheMainMenu()
    {
        // One second in, the fill is near half, so the bar fills over roughly two seconds, and the
        // main menu stays hidden meanwhile.
        Game.Wait(1);
        Assert.InRange(Get<Image>("Menu/LoadingCanvas/LoadingBar/Fill").fillAmount, 0.45f, 0.55f);
        Assert.False(Active(Main));
        // At 2.2 seconds in total, loading has finished, so the percent text, the hidden bar and
        // the visible main menu are all checked together.
        Game.Wait(1.2f);
        Assert.Equal("100", TextOf("Menu/LoadingCanvas/LoadingBar/Percent"));
        Assert.False(Active("Menu/LoadingCanvas/LoadingBar"));
        Assert.True(Active(Main));
    }

    [Fact]
    public void AButtonOpensItsCanvasAndBackReturns()
    {
        Game.Wait(2.2f);
        Run("click " + Main + "/Options");
        Assert.True(Active("Menu/OptionsCanvas"));
        Assert.False(Active(Main));
        Run("click Menu/OptionsCanvas/Back");
        Assert.True(Active(Main));
        Assert.False(Active("Menu/OptionsCanvas"));
    }

    // Back makes the main menu current again, so the next canvas's Back returns to it.
    [Fact]
    public void BackAfterBackReturnsToTheMainMenu()
    {
        Game.Wait(2.2f);
        Run("click " + Main + "/Options");
        Run("click Menu/OptionsCanvas/Back");
        Run("click " + Main + "/LevelSelect");
        Assert.True(Active("Menu/LevelSelectCanvas"));
        Run("click Menu/LevelSelectCanvas/Back");
        Assert.True(Active(Main));
        Assert.False(Active("Menu/OptionsCanvas"));
        Assert.False(Active("Menu/LevelSelectCanvas"));
    }

    [Fact]
    public void QuitEndsTheApplication()
    {
        Game.Wait(2.2f);
        // The flag is checked before the click, so the assertion after it shows that the click set
        // it.
        Assert.False(EngineHost.quitRequested);
        Run("click " + Main + "/Quit");
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void SettingTogglesFlipTheirSetting()
    {
        Game.Wait(2.2f);
        GameMenuModule menu = Get<GameMenuModule>("Menu");
        Run("click " + Main + "/Options");
        // Each toggle flips only its own flag: after one click anti-aliasing is on and occlusion
        // is off, and after clicking occlusion and then anti-aliasing again, the two are swapped.
        Run("click Menu/OptionsCanvas/Anti-aliasing");
        Assert.True(menu.m_bAntiAliasing);
        Assert.False(menu.m_bAmbientOcclusion);
        Run("click Menu/OptionsCanvas/ScreenSpaceAmbientOcclusion");
        Run("click Menu/OptionsCanvas/Anti-aliasing");
        Assert.False(menu.m_bAntiAliasing);
        Assert.True(menu.m_bAmbientOcclusion);
    }

    [Fact]
    public void LevelSelectShowsWhatAnEarlierRunUnlocked()
    {
        // The key is written before Game.Start restarts the game, so the level select reads it as
        // an unlock saved by an earlier run.
        PlayerPrefs.SetInt("World 1-1", 1);
        Game.Start(DataPath);
        Game.Wait(2.2f);
        Run("click " + Main + "/LevelSelect");
        Assert.True(Get<Toggle>(Levels + "/Tut1").interactable);
        Assert.True(Get<Toggle>(Levels + "/World 1-1").interactable);
        // The Lock image is enabled on the open World 1-1 toggle and disabled on the locked Tut2
        // toggle.
        Assert.True(Get<Image>(Levels + "/World 1-1/Background/Lock").enabled);
        Assert.False(Get<Toggle>(Levels + "/Tut2").interactable);
        Assert.False(Get<Image>(Levels + "/Tut2/Background/Lock").enabled);
        // A click on a non-interactable toggle is refused with this message, and the short wait
        // confirms that no scene load follows.
        Assert.Equal(Levels + "/Tut2 is not clickable", Run("click " + Levels + "/Tut2"));
        Game.Wait(0.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnOpenLevelShowsTheOverlayAndLoads()
    {
        Game.Wait(2.2f);
        Run("click " + Main + "/LevelSelect");
        Run("click " + Levels + "/Tut1");
        // The overlay appears on the click itself, the scene switch lands one frame later, and the
        // level's unit counter is set one frame after that.
        Assert.True(Active("LoadingOverlay"));
        Game.Wait(Game.FrameTime);
        Assert.Equal("Tut1", SceneManager.GetActiveScene().name);
        Game.Wait(Game.FrameTime);
        Assert.Equal("Units: 6", TextOf(Ui + "/Units"));
    }
}
