/*
 * Exercises the splash screen, the menu manager and menu music by advancing time with scripted
 * waits and calling menu methods by name. The menu manager keeps a history of open menus, newest
 * first. The top entry becomes currentMenu and sets Time.timeScale, and the tests check that
 * history, each menu object's activeSelf and the time scale as menus open and close by name or
 * index. A hand-built MenuManager checks how an entry with no object is handled, while the message
 * box and pause-resume tests check callbacks and when the pause menu may appear.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Menus;
using Xunit;

/// <summary>Splash, menus and menu music.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void TheSplashFillsItsBarThenOpensTheMainMenu()
    {
        var bar = Get<Slider>("LoadingBar");
        bool signedIn = false;
        Get<Initialization>("Initialization").onAuthenticate.AddListener(() => signedIn = true);
        Run("wait 1");
        // The bar reads 0.3 at one second and between 0.6 and 0.99 at 2.05 s; it reaches 1 only
        // once the main menu exists, by about 2.15 s.
        Assert.Equal(0.3f, bar.value, 2);
        Run("wait 1.05");
        Assert.InRange(bar.value, 0.6f, 0.99f);
        // No MenuManager exists until the main menu scene has loaded.
        Assert.Null(MenuManager.instance);
        Run("wait 0.1");
        Assert.Equal(1f, bar.value);
        Assert.Equal("Main", MenuManager.instance.currentMenu.name);
        Assert.Contains("Analytics screen: Game Started Up", log.ToString());
        // The authenticate listener is not raised during the splash.
        Assert.False(signedIn);
    }

    [Fact]
    public void MenusKeepTheirHistoryNewestFirstWithTheTopMenusTimeScale()
    {
        // Index 5 opens the Rate menu, which keeps time scale 1 even though Pause beneath it uses
        // 0.
        Run("wait 2.5", "call MenuManager MenuManager.OpenMenu Pause", "call MenuManager MenuManager.OpenMenu 5");
        var menus = MenuManager.instance;
        Assert.Equal("Rate", menus.currentMenu.name);
        Assert.Equal(1f, Time.timeScale);
        Run("call MenuManager MenuManager.CloseCurrentMenu");
        Assert.Equal("Pause", menus.currentMenu.name);
        Assert.Equal(0f, Time.timeScale);
        // Index 9 and an unknown name both open nothing, so Pause stays on top with time stopped.
        Run("call MenuManager MenuManager.OpenMenu 9", "call MenuManager MenuManager.OpenMenu Nothing");
        Assert.Equal("Pause", menus.currentMenu.name);
        Assert.Equal(0f, Time.timeScale);
        // Closing by name drops back to Main and its time scale of 1.
        Run("call MenuManager MenuManager.CloseMenu Pause");
        Assert.Equal("Main", menus.currentMenu.name);
        Assert.Equal(1f, Time.timeScale);
        // CloseAllMenus empties the history, hides even the main menu and restores time scale 1.
        Run("call MenuManager MenuManager.OpenMenu Pause", "call MenuManager MenuManager.CloseAllMenus");
        Assert.Null(menus.currentMenu);
        Assert.False(Obj("MainMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AnUnknownNameClosesNoMenuAndAMenuWithNoObjectIsSkipped()
    {
        // Closing a name that no menu has changes nothing.
        Run("wait 2.5", "call MenuManager MenuManager.OpenMenu Pause", "call MenuManager MenuManager.CloseMenu Nothing");
        Assert.True(Obj("MainMenu").activeSelf);
        Assert.Equal("Pause", MenuManager.instance.currentMenu.name);
        // The host starts inactive so that the menus array can be filled before the component's
        // Awake runs on activation, which hides each menu object.
        var host = new GameObject("OtherMenus");
        host.SetActive(false);
        var extra = new GameObject("ExtraObject");
        var manager = host.AddComponent<MenuManager>();
        // The Unset entry has no menu object and must be passed over without throwing, which
        // Dispose checks through the log.
        manager.menus = new[] { new MenuManager.Menu { name = "Unset" }, new MenuManager.Menu { name = "Extra", menu = extra } };
        host.SetActive(true);
        Assert.False(extra.activeSelf);
        manager.OpenMenu("Extra");
        // Opening then closing by name leaves no current menu and the object hidden.
        manager.CloseMenu("Extra");
        Assert.False(extra.activeSelf);
        Assert.Null(manager.currentMenu);
    }

    [Fact]
    public void AMessageBoxRunsItsCallbackOnceAndForgetsItWhenClosed()
    {
        Run("wait 2.5");
        int calls = 0;
        // The box keeps the callback until the confirm click runs it.
        var box = MenuManager.instance.MessageBox("Saved", "Done", MessageType.Default, () => calls++);
        Assert.Equal("Saved", box.text.text);
        Assert.Equal("Done", box.titel);
        Assert.Equal("Message", MenuManager.instance.currentMenu.name);
        Run("call Message MessageMenu.ConformClick");
        Assert.Equal(1, calls);
        Assert.False(box.gameObject.activeSelf);
        // A second box opened without a callback must not replay the first one, so calls stays at
        // 1.
        MenuManager.instance.MessageBox("Again", MessageType.Default);
        Run("call Message MessageMenu.ConformClick");
        Assert.Equal(1, calls);
    }

    [Fact]
    public void ResumingOpensThePauseMenuOnlyAfterTwoSecondsAndWithNoMenuOpen()
    {
        // A resume this early opens no menu.
        Run("wait 2.5", "call MenuManager MenuManager.CloseAllMenus", "pause", "resume", "wait 0.1");
        Assert.Null(MenuManager.instance.currentMenu);
        // Later, a resume still leaves an already open menu in place.
        Run("wait 2", "call MenuManager MenuManager.OpenMenu Rate", "pause", "resume", "wait 0.1");
        Assert.Equal("Rate", MenuManager.instance.currentMenu.name);
        // With no menu open, a resume opens Pause and stops time.
        Run("call MenuManager MenuManager.CloseAllMenus", "pause", "resume", "wait 0.1");
        Assert.Equal("Pause", MenuManager.instance.currentMenu.name);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void MenuMusicPlaysInTheMainMenuUntilASceneChangeBegins()
    {
        Run("wait 2.5");
        var music = AudioManager.instance.musicAudioSource;
        Assert.Equal("MenuMusic", music.clip.name);
        Assert.True(music.isPlaying && music.loop);
        // The menu music stops as soon as loading begins, before the new scene is in place.
        Run("call LoadingScreen LoadingScreen.Load ParkingGame");
        Assert.False(music.isPlaying);
    }
}
