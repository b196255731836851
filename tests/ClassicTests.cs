/*
 * Runs the game scene in classic mode and checks, through shown objects, texts, prefs and the log,
 * how ducks are shot or missed, how lives, levels and the video offer behave, what the game-over
 * screen unlocks, and how pause, sound, retry and home work. BeginClassic starts every test with
 * the mode pref 0 added to that test's own prefs. Duck returns the first object tagged "duck".
 * HitDuck waits up to eight seconds for one and taps it. Three "tap 0 4" commands are how these
 * tests spend a duck's shots without hitting it. Timings are checked against windows of scripted
 * game time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClassicTests : Play
{
    static GameObject Duck() => Tagged("duck").FirstOrDefault();

    /// <summary>
    /// The mode pair is appended after the caller's prefs, so every classic test runs with mode 0.
    /// </summary>
    void BeginClassic(params (string, int)[] prefs) => Begin("game", prefs.Append(("mode", 0)).ToArray());

    // Waits for the next duck and shoots it.
    void HitDuck()
    {
        // Fails the test if no duck has appeared within eight seconds.
        Assert.True(WaitFor(() => Duck() != null, 8));
        Tap(Duck());
    }

    [Fact]
    public void AHitDuckScoresFallsAndTheDogRisesWithIt()
    {
        BeginClassic();
        // Together with the next lines, this pins the first duck's arrival between 3.9 and 4.1
        // seconds after the start, which is why other tests wait 4.1.
        Run("wait 3.9");
        Assert.Null(Duck());
        Run("wait 0.2");
        var duck = Duck();
        // The duck's own score is read before the tap, so the Score text can be compared with it
        // exactly.
        int score = duck.GetComponent<BlackDuck>().score;
        Tap(duck);
        Assert.Equal(score.ToString(), TextOf("Score"));
        Assert.True(Shown("DuckIcon1"));
        // A hit duck is retagged "destroy", so Duck no longer finds it while it falls.
        Assert.Equal("destroy", duck.tag);
        Assert.Equal(0, duck.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(Shown("HitMark"));

        // Only the active DogAndDuck is taken. Its height before the duck is gone is the level it
        // must sink back to.
        var dogAndDuck = Engine.Objects.First(g => g.name == "DogAndDuck" && g.activeInHierarchy).transform;
        float below = dogAndDuck.position.y;
        Assert.True(WaitFor(() => !duck, 4));
        Run("wait 0.55");
        // Worked timing: 0.55 s after the duck is destroyed, the dog stands at -1.61, to two
        // places. After another 0.6 s it is back below -2.9 and at most 0.01 under where it
        // started.
        Assert.Equal(-1.61f, dogAndDuck.position.y, 2);
        Run("wait 0.6");
        Assert.True(dogAndDuck.position.y < -2.9f && dogAndDuck.position.y >= below - 0.01f);
        Assert.True(WaitFor(() => Duck() != null, 3));
    }

    [Fact]
    public void ThreeMissesCostALifeWithTheEmptyHandedDog()
    {
        BeginClassic();
        // After two missed taps, Shot3 and Shot2 are hidden but Life3 still shows. The third miss
        // takes the duck away and shows the empty-handed dog. By 2.4 s later a life is gone and
        // all shots are back.
        Run("wait 4.1", "tap 0 4", "tap 0 4");
        Assert.False(Shown("Shot3"));
        Assert.False(Shown("Shot2"));
        Assert.True(Shown("Life3"));
        Run("tap 0 4");
        Assert.Null(Duck());
        Assert.True(Shown("EmptyHandDog"));
        Run("wait 2.4");
        Assert.False(Shown("Life3"));
        Assert.False(Shown("EmptyHandDog"));
        Assert.True(Shown("Shot3"));
        Assert.True(WaitFor(() => Duck() != null, 1));
    }

    [Fact]
    public void ADuckWhoseTimeRunsOutCostsALife()
    {
        BeginClassic();
        Run("wait 4.1");
        var duck = Duck();
        // Worked timing: the duck is out by 4.1 s and still there at 12.9 s with no life lost. By
        // 13.2 s its sprite is off, and Life3 goes within 2.5 s more.
        Run("wait 8.8");
        Assert.True(duck && Shown("Life3"));
        Run("wait 0.3");
        Assert.False(duck.GetComponent<SpriteRenderer>().enabled);
        Assert.True(WaitFor(() => !Shown("Life3"), 2.5f));
        Assert.False(duck);
    }

    [Fact]
    public void TenDucksRaiseTheLevel()
    {
        BeginClassic();
        for (int i = 0; i < 9; i++)
            HitDuck();
        // The tenth duck is hit after two misses: the next level starts with three shots.
        Assert.True(WaitFor(() => Duck() != null, 8));
        Run("tap 0 4", "tap 0 4");
        HitDuck();
        Assert.True(Shown("DuckIcon10"));
        // The Level text still reads 1 at 5.8 s after the tenth hit and reads 2 by 6.2 s. The duck
        // icons are cleared and all three shots are shown again.
        Run("wait 5.8");
        Assert.Equal("1", TextOf("Level"));
        Run("wait 0.4");
        Assert.Equal("2", TextOf("Level"));
        Assert.False(Shown("DuckIcon1"));
        Assert.True(Shown("Shot1") && Shown("Shot2") && Shown("Shot3"));
        Assert.True(WaitFor(() => Duck() != null, 2.5f));
    }

    [Fact]
    public void AMissedTenthDuckGoesOnToTheNextLevelWithOneDuck()
    {
        BeginClassic();
        for (int i = 0; i < 9; i++)
            HitDuck();
        Assert.True(WaitFor(() => Duck() != null, 8));
        // All three shots are spent on the tenth duck. Five seconds later no duck is left, and the
        // level still moves on to 2.
        Run("tap 0 4", "tap 0 4", "tap 0 4");
        Run("wait 5");
        Assert.Null(Duck());
        Assert.True(WaitFor(() => TextOf("Level") == "2", 4));
        Assert.True(WaitFor(() => Duck() != null, 2.5f));
        Run("wait 0.5");
        // The new level first sends a single duck, and hitting it fills the first icon again.
        Assert.Single(Tagged("duck"));
        Tap(Duck());
        Assert.True(Shown("DuckIcon1"));
    }

    [Fact]
    public void LivesOutOffersAVideoThenGameOverWhenTheBarFills()
    {
        // The prefs start just under what one hit duck and a game over should pass. The run's
        // score becomes the high score and is posted to the leaderboard, and locked0 and Dog 2 are
        // set to 1 while locked1 stays -1.
        BeginClassic(("highScore", 100), ("totalDucks", 99));
        HitDuck();
        for (int life = 0; life < 3; life++)
        {
            Assert.True(WaitFor(() => Duck() != null, 8));
            Run("tap 0 4", "tap 0 4", "tap 0 4");
        }
        Assert.True(WaitFor(() => Shown("WatchVideoPopup"), 3));
        Assert.True(Shown("WatchFill"));
        Run("wait 2.5");
        // The fill bar is about half full 2.5 s after the popup, and game over comes within 4.5 s
        // more, so the bar takes about five seconds.
        Assert.InRange(Find("WatchFill").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.4f, 0.6f);
        Assert.True(WaitFor(() => Shown("GameOver"), 4.5f));
        Assert.False(Shown("WatchVideoPopup"));
        string score = TextOf("Score");
        Assert.Equal(score, TextOf("GameOverScore"));
        Assert.Equal(score, TextOf("GameOverHighScore"));
        Assert.True(Logged("Leaderboard: posted " + score));
        Assert.Equal(1, Pref("locked0"));
        Assert.Equal(1, Pref("Dog 2"));
        Assert.Equal(-1, Pref("locked1"));
    }

    [Fact]
    public void AWatchedVideoRevivesWithThreeLivesAndNoVideoEndsTheGame()
    {
        BeginClassic();
        for (int life = 0; life < 3; life++)
        {
            Assert.True(WaitFor(() => Duck() != null, 8));
            Run("tap 0 4", "tap 0 4", "tap 0 4");
        }
        Assert.True(WaitFor(() => Shown("WatchVideoPopup"), 3));
        // Accepting the video hides the popup at once, and all three lives are shown again 1.1 s
        // later.
        Run("call UIManager UIManager.WatchVideo");
        Assert.False(Shown("WatchVideoPopup"));
        Run("wait 1.1");
        Assert.True(Shown("Life1") && Shown("Life2") && Shown("Life3"));
        Assert.True(WaitFor(() => Duck() != null, 3));

        // The second time the lives run out, the offer is spent.
        for (int life = 0; life < 3; life++)
        {
            Assert.True(WaitFor(() => Duck() != null, 8));
            Run("tap 0 4", "tap 0 4", "tap 0 4");
        }
        Assert.True(WaitFor(() => Shown("GameOver"), 4));
        Assert.False(Shown("WatchVideoPopup"));
    }

    [Fact]
    public void WithNoVideoWatchingGivesTheGameOverScreen()
    {
        BeginClassic();
        // With the ad manager reporting no rewarded video, accepting the offer leads to the
        // game-over screen instead.
        AdsManager.Instance.rewardedVideoReady = false;
        for (int life = 0; life < 3; life++)
        {
            Assert.True(WaitFor(() => Duck() != null, 8));
            Run("tap 0 4", "tap 0 4", "tap 0 4");
        }
        Assert.True(WaitFor(() => Shown("WatchVideoPopup"), 3));
        Run("call UIManager UIManager.WatchVideo", "wait 1.1");
        Assert.True(Shown("GameOver"));
    }

    [Fact]
    public void HighScoresUnlockEnvironmentsAndDucksUnlockCharacters()
    {
        // With the score set to 60000 against a high score of 30000 and 1000 ducks, game over sets
        // envRange to 4 and unlocks environments 4 and 5 and all eight listed keys.
        BeginClassic(("highScore", 30000), ("totalDucks", 1000));
        PlayerPrefs.SetInt("score", 60000);
        Run("call UIManager UIManager.GameOver", "wait 1.1");
        Assert.Equal("60000", TextOf("GameOverHighScore"));
        Assert.Equal(4, Pref("envRange"));
        Assert.Equal(1, Pref("locked4"));
        Assert.Equal(1, Pref("locked5"));
        foreach (var key in new[] { "locked0", "locked1", "locked2", "locked3", "Dog 2", "Bear 2", "Ice Dog", "Racoon 2" })
            Assert.Equal(1, Pref(key));

        // A score of 60000 under a high score of 70000 keeps 70000 on screen and leaves envRange
        // at -1.
        BeginClassic(("highScore", 70000));
        PlayerPrefs.SetInt("score", 60000);
        Run("call UIManager UIManager.GameOver", "wait 1.1");
        Assert.Equal("70000", TextOf("GameOverHighScore"));
        Assert.Equal(-1, Pref("envRange"));
    }

    [Fact]
    public void PauseStopsTimeResumeGoesOnAndRetryOrHomeLeave()
    {
        BeginClassic();
        Run("wait 4.1");
        var duck = Duck();
        Run("call UIManager UIManager.Pause");
        Assert.True(Shown("Pause"));
        // Only y is compared, since a paused duck must not move at all. After resuming, its
        // position must differ.
        var at = duck.transform.position;
        Run("wait 2");
        Assert.Equal(at.y, duck.transform.position.y);
        Run("call UIManager UIManager.Resume", "wait 0.2");
        Assert.False(Shown("Pause"));
        Assert.NotEqual(at, duck.transform.position);

        Run("call UIManager UIManager.TurnSoundOff");
        // The tenth AudioSource on UIManager is the one the sound switches stop and start.
        Assert.False(Find("UIManager").GetComponents<AudioSource>()[9].isPlaying);
        Run("call UIManager UIManager.TurnSoundOn");
        Assert.True(Find("UIManager").GetComponents<AudioSource>()[9].isPlaying);

        // Retry reloads the game scene, and the duck from before the reload is destroyed.
        Run("call UIManager UIManager.Retry", "wait 0.1");
        Assert.Equal("game", Engine.SceneName);
        Assert.False(duck);
        Run("call UIManager UIManager.goToLevelScreen");
        Assert.Equal("menu", Engine.SceneName);
    }

    [Fact]
    public void AnUnlockedSecondCharacterMayStandInForTheFirst()
    {
        bool second = false;
        // With only envRange 1 set and Dog 2 not unlocked, every one of twelve starts shows
        // environment 0 and the first dog.
        for (int seed = 0; seed < 12 && !second; seed++)
        {
            BeginClassic(("envRange", 1));
            Assert.True(Shown("Environment0"));
            Assert.True(Shown("Dog") && !Shown("Dog 2"));
        }
        for (int seed = 0; seed < 12 && !second; seed++)
        {
            BeginClassic(("envRange", 1), ("Dog 2", 1));
            // The seed is set before Retry, so the character chosen on the reload follows it.
            // Seeds 0 to 11 are tried until Dog 2 appears.
            UnityEngine.Random.InitState(seed);
            Run("call UIManager UIManager.Retry", "wait 0.1");
            second = Shown("Dog 2");
        }
        Assert.True(second);
        Run("wait 4.1", "tap 0 4", "tap 0 4", "tap 0 4");
        // The empty-handed dog shown after three misses is a child of the character chosen, here
        // Dog 2.
        Assert.True(Shown("EmptyHandDog") && Find("EmptyHandDog").transform.parent.gameObject.name == "Dog 2");
    }
}
