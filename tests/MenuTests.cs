/*
 * Checks the menu scene through the Play base class: each test starts the scene with Begin,
 * sometimes seeding PlayerPrefs first, then drives it with Run commands ("call", "key", "wait").
 * It asserts on which named objects are active, on PlayerPrefs read through Pref (which gives -1
 * for an unset key), and on lines captured in the log. Commands run in the order given, so each
 * assertion depends on the state the earlier commands left.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void PlayOpensTheModePanelAndEscapeAsksBeforeQuitting()
    {
        Begin("menu");
        // A "call" command names the object, then the component method to invoke on it.
        Run("call MainMenu MainMenu.Play");
        Assert.True(Shown("ModePanel"));
        Assert.False(Shown("MenuItems"));

        // Escape only asks: the dialog must appear and, once closed, leave Engine.Quitting false.
        Run("key Escape");
        Assert.True(Shown("QuitDialog"));
        Run("call MainMenu MainMenu.closeQuitDialog");
        Assert.False(Shown("QuitDialog"));
        Assert.False(Engine.Quitting);

        // Both commands run in sequence in one Run, so the dialog opened by Escape is the one
        // confirmed.
        Run("key Escape", "call MainMenu MainMenu.confirmQuit");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void SoundOffSilencesTheMenuUntilTurnedOn()
    {
        Begin("menu");
        var music = Find("MainMenu").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);

        Run("call MainMenu MainMenu.TurnSoundOff");
        // Because Pref falls back to -1, reading 0 proves the key was actually written.
        Assert.Equal(0, Pref("sound"));
        Assert.True(Shown("SoundBanSign"));
        Assert.False(music.isPlaying);
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);

        Run("call MainMenu MainMenu.TurnSoundOn");
        Assert.Equal(1, Pref("sound"));
        Assert.False(Shown("SoundBanSign"));
        Assert.True(music.isPlaying);
        Assert.True(Camera.main.GetComponent<AudioListener>().enabled);
    }

    [Fact]
    public void SoundStaysOffAcrossAReturnToTheMenu()
    {
        // Begin writes the seeded pref before loading the scene, so the menu reads sound off at
        // start-up.
        Begin("menu", ("sound", 0));
        Assert.True(Shown("SoundBanSign"));
        Assert.False(Find("MainMenu").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void AConfirmedPrivacyPopupOpensItsLinkAndAClosedOneDoesNot()
    {
        Begin("menu");
        // A popup that is closed without confirming must open nothing, so no OpenURL line may be
        // logged.
        Run("call MainMenu MainMenu.OnRateUsClicked", "call PopUp MainMenuPopUp.Close");
        Assert.False(Shown("PopUpPanel"));
        Assert.False(Logged("OpenURL"));

        Run("call MainMenu MainMenu.OnPrivacyClicked");
        Assert.True(Shown("PopUpPanel"));
        Run("call PopUp MainMenuPopUp.Confirm");
        Assert.False(Shown("PopUpPanel"));
        // Logged matches any log line that contains the text, so the URL is checked as part of a
        // longer line.
        Assert.True(Logged("OpenURL http://sample-studio.example/p/privacy-policy.html"));

        Run("call MainMenu MainMenu.OnMoreGamesClicked", "call PopUp MainMenuPopUp.Confirm");
        Assert.True(Logged("OpenURL https://play.google.com/store/apps/developer?id=Sample+Studio"));
    }

    [Fact]
    public void RemoveAdsLeavesAdsUnsetWhenBillingAnswersUnpaid()
    {
        Begin("menu");
        Run("call MainMenu MainMenu.RemoveAds");
        Assert.True(Logged("Billing: remove_ads not paid"));
        // -1 is Pref's fallback, so the "ads" key was never written when billing reported unpaid.
        Assert.Equal(-1, Pref("ads"));
    }

    [Fact]
    public void LeaderboardAndSettingsReachTheirServices()
    {
        Begin("menu");
        // Both handlers run in one Run and each must leave its own log line.
        Run("call MainMenu MainMenu.onClickLeaderBoard", "call MainMenu MainMenu.OnSettingsClicked");
        Assert.True(Logged("Leaderboard: no scores yet"));
        Assert.True(Logged("Ads: settings screen"));
    }

    [Fact]
    public void AWatchedVideoAddsOneBomb()
    {
        Begin("menu", ("bombCount", 2));
        Assert.Equal("2", TextOf("BombText"));
        // The 1.5 s wait gives the video time to finish and reward, so 2 becomes 3 in both the
        // pref and the label.
        Run("call MainMenu MainMenu.WatchVideoForBomb", "wait 1.5");
        Assert.Equal(3, Pref("bombCount"));
        Assert.Equal("3", TextOf("BombText"));

        // The handler is gone after its video: a second video adds one bomb, not two.
        Run("call MainMenu MainMenu.WatchVideoForBomb", "wait 1.5");
        Assert.Equal(4, Pref("bombCount"));
    }

    [Fact]
    public void ModePanelStartsClassicOrSurvivalAndOpensTheTutorial()
    {
        Begin("menu");
        // Play opens the mode panel first, so closeDialog has a dialog to hide.
        Run("call MainMenu MainMenu.Play", "call ModeSelection ModeSelection.closeDialog");
        Assert.False(Shown("ModeDialog"));
        Run("call ModeSelection ModeSelection.OpenTutorial");
        Assert.True(Shown("Tutorial"));
        Assert.False(Shown("ModePanel"));
        Run("call ModeSelection ModeSelection.BackToMenu");
        Assert.False(Shown("Tutorial"));
        Assert.True(Shown("MenuItems"));

        // The short wait lets the scene load before the scene name and mode pref are read;
        // survival writes mode 1.
        Run("call ModeSelection ModeSelection.OpenSurvivalMode", "wait 0.1");
        Assert.Equal("game", Engine.SceneName);
        Assert.Equal(1, Pref("mode"));
        Assert.False(Shown("ClassicItems"));

        // Going back runs through UIManager in the game scene, then classic mode is chosen; each
        // wait lets a scene change settle before the next step.
        Run("call UIManager UIManager.goToModeScreen", "wait 0.1", "call ModeSelection ModeSelection.OpenLevelsScreen", "wait 0.1");
        Assert.Equal("game", Engine.SceneName);
        Assert.Equal(0, Pref("mode"));
        Assert.True(Shown("ClassicItems"));
    }

    [Fact]
    public void AchievementsHideTheLocksOfUnlockedAchievements()
    {
        // Only locked1 and locked4 are 1, so only their locks hide; locked2 is 0 and keys 0, 3 and
        // 5 are unset, so those four locks stay shown.
        Begin("menu", ("locked1", 1), ("locked4", 1), ("locked2", 0));
        Run("call Achievements GameObject.SetActive true", "wait 0.1");
        Assert.False(Shown("Lock1"));
        Assert.False(Shown("Lock4"));
        foreach (var shown in new[] { "Lock0", "Lock2", "Lock3", "Lock5" })
            Assert.True(Shown(shown));
    }
}
