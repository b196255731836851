using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code as the scene files would hold them, with every public field the
/// scripts read wired. Art is a blank placeholder: objects have no sprites. The duck game's screen
/// spans x -8..8 and y -4.5..4.5; the level game's x -3..3 and y -6..6.
/// </summary>
public static class Scenes
{
    /// <summary>Registers the duck game's scenes, or the level game's, whose play scene is also "game".</summary>
    public static void Register(bool levelGame)
    {
        Engine.Scenes.Clear();
        Engine.Scenes["menu"] = Menu;
        Engine.Scenes["game"] = levelGame ? LevelGame : DuckGame;
        Engine.Scenes["levelSelection"] = LevelSelectionScene;
        Engine.Scenes["modeSelection"] = ModeSelectionScene;
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent ? parent.transform : null;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        var label = Make(name, parent, active: active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Box(string name, float x, float y, float width, float height, string tag = "Untagged", GameObject parent = null)
    {
        var g = Make(name, parent, x, y, tag: tag);
        g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return g;
    }

    static GameObject[] Row(string name, GameObject parent, int count, bool active, int first = 1) =>
        Enumerable.Range(first, count).Select(i => Make(name + i, parent, active: active)).ToArray();

    // Each scene: the camera with its listener, the event system, and the ad and leaderboard
    // managers, which keep the first of themselves across loads.
    static void Common()
    {
        var camera = Make("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        Make("EventSystem").AddComponent<EventSystem>();
        Make("AdsManager").AddComponent<AdsManager>();
        Make("LeaderBoardManager").AddComponent<LeaderBoardManager>();
    }

    static void Menu()
    {
        Common();
        var canvas = Make("Canvas");
        var menuItems = Make("MenuItems", canvas);
        Label("Title", menuItems, "Ducks");
        var modePanel = Make("ModePanel", canvas, active: false);
        var dialog = Make("ModeDialog", modePanel);
        Label("ModeDialogText", dialog, "Pick a mode");

        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.gameObject.AddComponent<AudioSource>();
        menu.menuItems = menuItems;
        menu.modeSelection = modePanel;
        menu.bombText = Label("BombText", menuItems);
        menu.soundBanSign = Make("SoundBanSign", menuItems, active: false);
        menu.QuitItems = Make("QuitDialog", canvas, active: false);
        Label("QuitText", menu.QuitItems, "Quit the game?");
        menu.SettingsPopup = Make("SettingsPopup", canvas, active: false);

        var modes = Make("ModeSelection").AddComponent<ModeSelection>();
        modes.bgMusic = modes.gameObject.AddComponent<AudioSource>();
        modes.modeSelection = modePanel;
        modes.menuItems = menuItems;
        modes.dialog = dialog;
        modes.SurvivalBtn = Make("SurvivalButton", modePanel);
        modes.tutorial = Make("Tutorial", canvas, active: false);
        Label("TutorialText", modes.tutorial, "Tap a duck to shoot it");

        var popUp = Make("PopUp").AddComponent<MainMenuPopUp>();
        popUp.popup = Make("PopUpPanel", canvas, active: false);
        popUp.message = Label("PopUpMessage", popUp.popup);

        var achievements = Make("Achievements", canvas, active: false).AddComponent<Achievements>();
        achievements.locks = Row("Lock", achievements.gameObject, 6, true, 0);
    }

    // UIManager with its twelve sounds: 0 shot, 1 quack, 2 fall, 3 dog laugh, 4 next level,
    // 7 and 8 clicks, 9 music, 10 intro, 11 game over and blast.
    static UIManager Interface(GameObject canvas)
    {
        var ui = Make("UIManager").AddComponent<UIManager>();
        for (int i = 0; i < 12; i++)
            ui.gameObject.AddComponent<AudioSource>();
        ui.watchVideoPopup = Make("WatchVideoPopup", canvas, active: false);
        Label("WatchVideoText", ui.watchVideoPopup, "Watch a video to continue?");
        ui.watchFill = Make("WatchFill", canvas, active: false).AddComponent<Image>();
        ui.bombButton = Make("BombButton", canvas);
        ui.bombCountText = Label("BombCount", ui.bombButton);
        ui.bombConfirmPopup = Make("BombConfirmPopup", canvas, active: false);
        Label("BombConfirmText", ui.bombConfirmPopup, "Use a bomb?");
        ui.watchVideoBomb = Make("WatchVideoBombPopup", canvas, active: false);
        Label("WatchVideoBombText", ui.watchVideoBomb, "No bombs left: watch a video for one?");
        ui.classicItems = Make("ClassicItems", canvas);
        ui.ducks = Row("DuckIcon", ui.classicItems, 10, false);
        ui.levelText = Label("Level", ui.classicItems, "1");
        ui.Items = Make("Items", canvas);
        ui.shots = Row("Shot", ui.Items, 3, true);
        ui.lives = Row("Life", ui.Items, 3, true);
        ui.score_text = Label("Score", ui.Items, "0");
        ui.scoreText = Label("LevelScore", ui.Items, "0");
        ui.levels = new GameObject[0];
        ui.gameOverItems = Make("GameOver", canvas, active: false);
        ui.gameOverScore = Label("GameOverScore", ui.gameOverItems);
        ui.gameOverHighScore = Label("GameOverHighScore", ui.gameOverItems);
        ui.levelFailedItems = Make("LevelFailed", canvas, active: false);
        Label("LevelFailedText", ui.levelFailedItems, "Level failed");
        ui.levelClearedItems = Make("LevelCleared", canvas, active: false);
        ui.levelClearedScore = Label("LevelClearedScore", ui.levelClearedItems);
        ui.pauseItems = Make("Pause", canvas, active: false);
        Label("PauseText", ui.pauseItems, "Paused");
        return ui;
    }

    static GameObject Duck(string name, int score, bool red = false)
    {
        var duck = Make(name, tag: red ? "red duck" : "duck");
        var brain = duck.AddComponent<BlackDuck>();
        brain.speed = 2.5f;
        brain.score = score;
        brain.isRed = red;
        duck.AddComponent<Rigidbody2D>();
        duck.AddComponent<BoxCollider2D>();
        duck.AddComponent<Animator>();
        duck.AddComponent<SpriteRenderer>();
        Make("HitMark", duck, active: false).AddComponent<ScoreTextAnim>();
        return Engine.Prefab(duck);
    }

    // An environment's children are its two characters; each character's children are 0 the
    // dog, 1 the dog-and-duck below the ground, 2 the empty-handed dog.
    static GameObject Environment(int index, string first, string second)
    {
        var environment = Make("Environment" + index, active: false);
        var characters = new[] { first, second }.Select(name =>
        {
            var character = Make(name, environment, active: false);
            var dog = Make("Dog", character, -5, -2.5f);
            dog.AddComponent<SpriteRenderer>();
            dog.AddComponent<DogController>();
            Make("DogAndDuck", character, 0, index == 0 ? -2.95f : -3.47f).AddComponent<SpriteRenderer>();
            Make("EmptyHandDog", character, 0, -1.6f, false).AddComponent<SpriteRenderer>();
            return character;
        }).ToArray();
        environment.AddComponent<EnvironmentCharacter>().characters = characters;
        return environment;
    }

    static void DuckGame()
    {
        Common();
        var canvas = Make("Canvas");
        Interface(canvas);
        var game = Make("GameController").AddComponent<GameController>();
        game.duckPrefabs = new[] { Duck("Black Duck", 500), Duck("Brown Duck", 750), Duck("Gold Duck", 1000) };
        game.duckPrefabsSurvival = new[] { game.duckPrefabs[0], game.duckPrefabs[1], Duck("Red Duck", 0, true), game.duckPrefabs[2] };
        game.Environments = new[]
        {
            Environment(0, "Dog", "Dog 2"), Environment(1, "Bear", "Bear 2"),
            Environment(2, "Racoon", "Racoon 2"), Environment(3, "Snow Dog", "Ice Dog"),
        };
        game.DogEmptyHand = new GameObject[0];
        game.DogAndDuck = new GameObject[0];
        // Points 0-3 lie below the grass, the rest at the right edge.
        var points = new[] { (-4f, -3.2f), (-1.5f, -3.2f), (1.5f, -3.2f), (4f, -3.2f), (8.6f, 1f), (8.6f, 2.5f) };
        game.spawnPoints = points.Select((p, i) => Make("SpawnPoint" + i, null, p.Item1, p.Item2).transform).ToArray();

        Box("UpperBoundary", 0, 5, 20, 1.5f).AddComponent<Boundary>().upper = true;
        Box("RightBoundary", 8.5f, 0, 1.5f, 12).AddComponent<Boundary>().right = true;
        Box("LeftBoundary", -8.5f, 0, 1.5f, 12).AddComponent<Boundary>().left = true;
        Box("DownBoundary", 0, -2.6f, 20, 1).AddComponent<Boundary>().down = true;
        Box("DestroyBoundary", 0, -4.6f, 20, 1).AddComponent<Boundary>().destroy = true;
    }

    static GameObject Enemy(string tag, float speed)
    {
        var enemy = Make(char.ToUpper(tag[0]) + tag.Substring(1), tag: tag);
        var controller = enemy.AddComponent<EnemyController>();
        controller.runningSpeed = speed;
        controller.isBunny = tag == "bunny";
        controller.isNinja = tag == "ninja";
        controller.isCommando = tag == "commando";
        controller.isZombie = tag == "zombie";
        controller.hearts = new GameObject[0];
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<SpriteRenderer>();
        Make("Mark", enemy, active: false);
        return Engine.Prefab(enemy);
    }

    static GameObject Cracked(string name)
    {
        var cracked = Make(name);
        cracked.AddComponent<SpriteRenderer>();
        return Engine.Prefab(cracked);
    }

    static void LevelGame()
    {
        Common();
        var canvas = Make("Canvas");
        Interface(canvas);
        var level = Make("LevelController").AddComponent<LevelController>();
        level.spawnTime = 1;
        level.enemies = new[] { Enemy("simple", 3), Enemy("bunny", 3), Enemy("ninja", 2), Enemy("commando", 2.5f), Enemy("zombie", 2) };
        level.spawningPoints = Enumerable.Range(-2, 5).Select(x => Make("SpawningPoint" + (x + 3), null, x, 5.5f)).ToArray();
        level.simpleCracked = Cracked("SimpleCracked");
        level.ninjaCracked = Cracked("NinjaCracked");
        level.commandoCracked = Cracked("CommandoCracked");
        level.commandoUnderground = Cracked("CommandoUnderground");
        level.zombieCracked = Cracked("ZombieCracked");
        level.bunnySlider = Make("BunnySlider", canvas).AddComponent<Slider>();
        level.numOfEnemiesOfLevel = 5;
        level.maxWavesOfLevel = 3;
        // The dialog box introduces the enemies; tapping it starts the spawning.
        level.newCharacterIntroduced = true;
        level.text = Label("DialogText", canvas, "Tap the box: don't tap the bunnies!");
        Box("DialogBox", 0, 0, 4, 2, "dialogBox");

        Box("LeftWall", -3.3f, 0, 0.6f, 14, "leftBoundary");
        Box("RightWall", 3.3f, 0, 0.6f, 14, "rightBoundary");
        var health = Box("Base", 0, -5.5f, 8, 1).AddComponent<Health>();
        health.hearts = Row("Heart", health.gameObject, 3, true);
    }

    static void LevelSelectionScene()
    {
        Common();
        var picker = Make("LevelSelection").AddComponent<LevelSelection>();
        picker.gameObject.AddComponent<AudioSource>();
        picker.levelLocks = Row("LockLevel", Make("Levels"), 15, true, 2);
    }

    static void ModeSelectionScene()
    {
        Common();
        var canvas = Make("Canvas");
        var modes = Make("ModeSelection").AddComponent<ModeSelection>();
        modes.bgMusic = modes.gameObject.AddComponent<AudioSource>();
        modes.modeSelection = Make("ModePanel", canvas);
        modes.dialog = Make("ModeDialog", modes.modeSelection);
        modes.SurvivalBtn = Make("SurvivalButton", modes.modeSelection);
        modes.tutorial = Make("Tutorial", canvas, active: false);
        modes.menuItems = Make("MenuItems", canvas, active: false);
    }
}
