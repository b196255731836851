/*
 * Runs the level picker and the level mode of the game scene and checks locks, the start dialog,
 * scoring per enemy type, enemy movement, the bunny penalty, hearts, failing, game over and
 * clearing. BeginLevel opens the picker, selects a level and taps the dialog, which starts the
 * waves. TapEnemy taps only an enemy whose collider is enabled and which is the topmost collider
 * at its own position, and it reports whether it found one. Several tests poll with WaitFor or
 * stepped waits while tapping enemies, so that none reaches the base.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    void BeginLevel(int level, params (string, int)[] prefs)
    {
        Begin("levelSelection", prefs);
        // Selecting a level loads the game scene, but no enemy comes until the dialog box is
        // tapped.
        Run("call LevelSelection LevelSelection.SelectLevel " + level, "wait 0.1");
        Tap(Find("DialogBox"));
    }

    // Taps an enemy with that tag that nothing else covers; false when there is none.
    bool TapEnemy(string tag)
    {
        // The raycast returns the newest collider containing the point, so requiring it to be this
        // enemy skips enemies covered by another. The enabled check skips hidden commandos.
        var target = Tagged(tag).FirstOrDefault(e => e.GetComponent<BoxCollider2D>().enabled &&
            Physics2D.Raycast(e.transform.position, Vector2.zero).collider.gameObject == e);
        if (target == null)
            return false;
        Tap(target);
        return true;
    }

    [Fact]
    public void ThePickerHidesClearedLevelsLocksAndStartsTheChosenLevel()
    {
        // With levels 1 and 3 cleared, the locks on levels 2 and 4 are hidden, while levels 3 and
        // 16 stay locked.
        Begin("levelSelection", ("levelClearedArray1", 1), ("levelClearedArray3", 1));
        Assert.False(Shown("LockLevel2"));
        Assert.False(Shown("LockLevel4"));
        Assert.True(Shown("LockLevel3") && Shown("LockLevel16"));

        Run("call LevelSelection LevelSelection.SelectLevel 5");
        Assert.Equal(5, Pref("levelSelected"));
        Assert.Equal("game", Engine.SceneName);
        Assert.True(Shown("LevelController"));

        Begin("levelSelection");
        Run("call LevelSelection LevelSelection.BackToModeScreen");
        Assert.Equal("modeSelection", Engine.SceneName);
        Assert.True(Shown("ModePanel"));
    }

    [Fact]
    public void TheDialogStartsTheWavesAndTapsScoreEachEnemyType()
    {
        Begin("levelSelection");
        // Three seconds after picking level 1 there is still no enemy, and a tap at (0, -3) logs
        // no exception.
        Run("call LevelSelection LevelSelection.SelectLevel 1", "wait 3");
        Assert.DoesNotContain(Engine.Objects, g => g.GetComponent<EnemyController>());
        Run("tap 0 -3");
        Assert.False(Logged("Exception"));
        Tap(Find("DialogBox"));
        Assert.Equal("dialogBox", TextOf("DialogText"));
        Run("wait 1.1");
        Assert.Contains(Engine.Objects, g => g.GetComponent<EnemyController>());
        Assert.True(Find("BunnySlider").GetComponent<Slider>().value > 0);

        // Worth per tag: simple 10, ninja 16, commando 19, zombie 21. A zombie's first tap scores
        // nothing and its second scores. Each type is scored once, within at most 400 steps of 0.1
        // s.
        var points = new[] { ("simple", 10), ("ninja", 16), ("commando", 19), ("zombie", 21) }.ToList();
        for (int step = 0; step < 400 && points.Count > 0; step++)
        {
            foreach (var (tag, worth) in points.ToList())
            {
                int before = Pref("score");
                if (!TapEnemy(tag))
                    continue;
                if (tag == "zombie")
                {
                    Assert.Equal(before, Pref("score"));
                    Assert.True(TapEnemy(tag));
                }
                Assert.Equal(before + worth, Pref("score"));
                points.Remove((tag, worth));
            }
            Run("wait 0.1");
        }
        Assert.Empty(points);
        // The level score ends at 10 + 16 + 19 + 21 = 66.
        Assert.Equal((10 + 16 + 19 + 21).ToString(), TextOf("LevelScore"));
    }

    [Fact]
    public void NinjasRunDiagonallyAndTurnAtWallsAndCommandosHideUnderground()
    {
        BeginLevel(1);
        // The other enemies are tapped away, so that none reaches the base.
        bool Watch(string tag, System.Func<GameObject, bool> seen) =>
            WaitFor(() => new[] { "simple", "ninja", "commando", "zombie" }.Where(t => t != tag).Count(TapEnemy) >= 0 && Tagged(tag).Any(seen), 30);

        // A ninja below y 4 first moves left and down. Later its x speed turns positive while it
        // still falls.
        Assert.True(Watch("ninja", n => n.transform.position.y < 4));
        var ninja = Tagged("ninja")[0].GetComponent<Rigidbody2D>();
        Assert.True(ninja.velocity.x < 0 && ninja.velocity.y < 0);
        Assert.True(Watch("ninja", n => ninja.velocity.x > 0));
        Assert.True(ninja.velocity.y < 0);

        // A commando hides after 1.2 to 2.8 seconds; a fast one may reach the base before that.
        bool hid = Watch("commando", c => !c.GetComponent<BoxCollider2D>().enabled);
        for (int seed = 0; seed < 10 && !hid; seed++)
        {
            BeginLevel(1);
            UnityEngine.Random.InitState(seed);
            hid = Watch("commando", c => !c.GetComponent<BoxCollider2D>().enabled);
        }
        Assert.True(hid);
        var commando = Tagged("commando").First(c => !c.GetComponent<BoxCollider2D>().enabled);
        // A hidden commando stops falling. Within 0.2 s at most one more "velocity=" line may be
        // logged, and it later shows again and falls.
        Assert.Equal(0, commando.GetComponent<Rigidbody2D>().velocity.y);
        // A hidden commando starts no further hide ("velocity= " is logged at each).
        int hides = log.Count(l => l.StartsWith("velocity="));
        Run("wait 0.2");
        Assert.True(log.Count(l => l.StartsWith("velocity=")) - hides <= 1);
        Assert.True(Watch("commando", c => commando.GetComponent<BoxCollider2D>().enabled));
        Assert.True(commando.GetComponent<Rigidbody2D>().velocity.y < 0);
    }

    [Fact]
    public void ABunnyTapFailsTheLevelAndARetriedLevelStartsAfresh()
    {
        BeginLevel(2);
        // Tapping a bunny vibrates, sets levelFailed to 1 and stops every bunny's Animator. The
        // LevelFailed panel shows 1.1 s later, and no further enemies are added afterwards.
        Assert.True(WaitFor(() => TapEnemy("bunny"), 20));
        Assert.True(Logged("Vibrate"));
        Assert.Equal(1, Pref("levelFailed"));
        Assert.All(Tagged("bunny"), b => Assert.False(b.GetComponent<Animator>().enabled));
        Run("wait 1.1");
        Assert.True(Shown("LevelFailed"));
        int enemies = Engine.Objects.Count(g => g.GetComponent<EnemyController>());
        Run("wait 3");
        Assert.True(Engine.Objects.Count(g => g.GetComponent<EnemyController>()) <= enemies);

        // Retry resets levelFailed to 0 and hides the panel.
        Run("call UIManager UIManager.Retry", "wait 2");
        Assert.Equal(0, Pref("levelFailed"));
        Assert.False(Shown("LevelFailed"));
    }

    [Fact]
    public void ThreeEnemiesAtTheBaseHideTheHeartsAndFailTheLevel()
    {
        BeginLevel(3);
        // Hearts vanish in order 1, 2, 3 as enemies reach the base. After the third, life is 3 and
        // the level fails without a game over.
        Assert.True(WaitFor(() => !Shown("Heart1"), 20));
        Assert.True(Logged("Vibrate"));
        Assert.True(Shown("Heart2"));
        Assert.True(WaitFor(() => !Shown("Heart3"), 20));
        Assert.Equal(3, Pref("life"));
        Assert.True(WaitFor(() => Shown("LevelFailed"), 1.1f));
        Assert.False(Shown("GameOver"));
    }

    [Fact]
    public void Level16EndsInGameOverAtThreeHearts()
    {
        // Level 16 has no bunny slider, and losing its third heart sets gameOver and shows
        // GameOver instead of LevelFailed.
        BeginLevel(16);
        Assert.False(Shown("BunnySlider"));
        Assert.True(WaitFor(() => !Shown("Heart3"), 40));
        Assert.Equal(1, Pref("gameOver"));
        Assert.True(WaitFor(() => Shown("GameOver"), 1.1f));
        Assert.False(Shown("LevelFailed"));
    }

    [Fact]
    public void ClearingEveryWaveShowsTheScoreUnlocksTheNextLevelAndLoadsIt()
    {
        BeginLevel(1);
        var enemies = new[] { "simple", "ninja", "commando", "zombie" };
        // Each enemy is tapped as soon as it appears, the last one too.
        for (int step = 0; step < 2000 && !Shown("LevelCleared"); step++)
            if (!enemies.Any(TapEnemy))
                Run("wait 0.02");
        Assert.True(Shown("LevelCleared"));
        Assert.True(Shown("Heart1"));
        Assert.Equal(Pref("score").ToString(), TextOf("LevelClearedScore"));
        Assert.True(Pref("score") > 0);
        // Clearing level 1 records levelClearedArray1. LoadNextLevel then selects level 2 with the
        // score text back at 0. On the picker, level 2 is unlocked and level 3 is not.
        Assert.Equal(1, Pref("levelClearedArray1"));

        Run("call UIManager UIManager.LoadNextLevel", "wait 0.1");
        Assert.Equal(2, Pref("levelSelected"));
        Assert.False(Shown("LevelCleared"));
        Assert.True(Shown("DialogBox"));
        Assert.Equal("0", TextOf("LevelScore"));

        Engine.LoadScene("levelSelection");
        Run("wait 0.1");
        Assert.False(Shown("LockLevel2"));
        Assert.True(Shown("LockLevel3"));
    }
}
