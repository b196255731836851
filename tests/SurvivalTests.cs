/*
 * Checks survival mode in the game scene; BeginSurvival starts the scene with mode 1 added to
 * whatever prefs a test seeds. Tests advance time with fixed waits or WaitFor polling, tap ducks
 * at their positions, and read tags, duck components, shown objects, prefs and log lines. Live
 * ducks are counted under two tags, "duck" and "red duck".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SurvivalTests : Play
{
    /// <summary>
    /// The mode entry goes last, and Begin writes prefs in order, so a caller's own "mode" value
    /// would be overwritten with 1.
    /// </summary>
    void BeginSurvival(params (string, int)[] prefs) => Begin("game", prefs.Append(("mode", 1)).ToArray());

    [Fact]
    public void DucksKeepComingSeveralAtOnceAndFasterAfter36Seconds()
    {
        BeginSurvival();
        Assert.False(Shown("ClassicItems"));
        // With Begin's 0.02 s wait, the first duck must appear between about 3.92 s and 4.12 s.
        Run("wait 3.9");
        Assert.Empty(Tagged("duck").Concat(Tagged("red duck")));
        Run("wait 0.2");
        Assert.Single(Tagged("duck").Concat(Tagged("red duck")));
        Run("wait 5");
        Assert.True(Tagged("duck").Concat(Tagged("red duck")).Count() >= 2);
        // Time so far is about 9.1 s; the extra 31 s takes it past 40 s, where the "1.5" line must
        // appear.
        Assert.False(Logged("1.5"));
        Run("wait 31");
        Assert.True(Logged("1.5"));
    }

    [Fact]
    public void AHitDuckScoresAndAHitRedDuckCostsALife()
    {
        BeginSurvival();
        Assert.True(WaitFor(() => Tagged("duck").Any(), 12));
        var duck = Tagged("duck")[0];
        Tap(duck);
        // This is the first hit, so the score label equals this one duck's score.
        Assert.Equal(duck.GetComponent<BlackDuck>().score.ToString(), TextOf("Score"));
        Assert.True(duck.GetComponent<BlackDuck>().destroyed);
        Assert.True(Shown("Life3"));

        Assert.True(WaitFor(() => Tagged("red duck").Any(), 30));
        var red = Tagged("red duck")[0];
        Assert.True(red.GetComponent<BlackDuck>().isRed);
        Tap(red);
        Assert.Equal("red destroy", red.tag);
        // Life3 stays shown after a black duck but goes once a red duck is hit.
        Assert.False(Shown("Life3"));
    }

    [Fact]
    public void TimedOutDucksCostLivesUntilTheVideoOfferThenGameOver()
    {
        BeginSurvival();
        // With no taps, ducks time out and cost lives until the video offer shows with no ducks
        // left.
        Assert.True(WaitFor(() => Shown("WatchVideoPopup"), 60));
        Assert.False(Shown("Life1"));
        Assert.Empty(Tagged("duck"));
        // The offer is left unanswered, so game over must follow, and no duck may spawn
        // afterwards.
        Assert.True(WaitFor(() => Shown("GameOver"), 6));
        Run("wait 5");
        Assert.Empty(Tagged("duck"));
    }

    [Fact]
    public void AWatchedVideoRevivesSurvivalAndNoVideoEndsIt()
    {
        BeginSurvival();
        // Ducks are shot for 40 s, so that many are about when the lives run out.
        while (Time.time < 40)
            if (Tagged("duck").FirstOrDefault() is GameObject duck) Tap(duck); else Run("wait 0.1");
        Assert.True(WaitFor(() => Shown("WatchVideoPopup"), 60));
        Run("call UIManager UIManager.WatchVideo", "wait 1.1");
        Assert.True(Shown("Life1") && Shown("Life3"));
        Assert.True(WaitFor(() => Tagged("duck").Any(), 6));
        // The ducks cleared when the lives ran out count no more against the cap of live ducks.
        Assert.True(WaitFor(() => Tagged("duck").Concat(Tagged("red duck")).Count() >= 4, 12));

        BeginSurvival();
        // Set after Begin so this run alone has no video ready, and WatchVideo must end the game.
        AdsManager.Instance.rewardedVideoReady = false;
        Assert.True(WaitFor(() => Shown("WatchVideoPopup"), 60));
        Run("call UIManager UIManager.WatchVideo", "wait 1.1");
        Assert.True(Shown("GameOver"));
    }

    [Fact]
    public void TheBombPausesAsksAndBlastsEveryTrackedDuck()
    {
        BeginSurvival(("bombCount", 1));
        Assert.Equal("1", TextOf("BombCount"));
        Assert.True(WaitFor(() => Tagged("duck").Length >= 2, 20));

        Run("call GameController GameController.OnBombPress");
        // Pressing with a bomb in stock pauses time (scale 0) while the confirm popup asks.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("BombConfirmPopup"));
        // Cancel restores time; the popup is hidden by a separate SetActive call.
        Run("call GameController GameController.OnBombCancel", "call BombConfirmPopup GameObject.SetActive false");
        Assert.Equal(1, Time.timeScale);

        Run("call GameController GameController.OnBombPress", "call GameController GameController.OnBombYes");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Pref("bombCount"));
        Assert.Equal("0", TextOf("BombCount"));
        // The ducks are captured before the wait, so the checks cover exactly those present when
        // the bomb went off.
        var ducks = Tagged("duck");
        Run("wait 0.5");
        Assert.True(Logged("blast"));
        Assert.All(ducks, d => Assert.True(d.GetComponent<BlackDuck>().destroyed));
        Assert.All(ducks, d => Assert.Equal(0, d.GetComponent<Rigidbody2D>().velocity.y));
    }

    [Fact]
    public void WithNoBombLeftAWatchedVideoGivesOne()
    {
        BeginSurvival();
        // No bombCount is seeded, so the press must offer a video instead of the confirm popup.
        Run("wait 1", "call GameController GameController.OnBombPress");
        Assert.True(Shown("WatchVideoBombPopup"));
        Assert.False(Shown("BombConfirmPopup"));
        Run("call UIManager UIManager.WatchVideoForBomb", "call WatchVideoBombPopup GameObject.SetActive false");
        Assert.Equal(1, Time.timeScale);
        // The 1.1 s wait lets the rewarded video finish before the pref and label read 1.
        Run("wait 1.1");
        Assert.Equal(1, Pref("bombCount"));
        Assert.Equal("1", TextOf("BombCount"));
    }
}
