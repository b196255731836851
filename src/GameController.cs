/*
 * Runs a duck-shooting round in one of two modes, chosen from the saved "mode" preference. Classic
 * plays levels of ten ducks spawned one at a time, and Survival uses a timer in Update to keep
 * spawning ducks until the lives run out. Update turns each left click that is not over UI into a
 * 2D raycast: a hit on a "duck" adds that duck's score and starts DuckFall, while a miss spends
 * one of three shots and, at zero shots, starts ReduceLiveForShotsEnd. The counters shotsLeft,
 * livesLeft, duckCounter and duckCount are shared by the click handling, spawn coroutines and
 * life-loss coroutines, and they index the UI's shots, lives and ducks icons directly. When lives
 * reach zero, a watch-video fill bar runs until it is full, and the revive methods refill lives
 * and shots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Start by the first controller only; a later instance leaves it pointing at the first.
    /// </summary>
    public static GameController instance;

    /// <summary>
    /// Classic is the levels mode, which BlackDuck names NORMAL.
    /// </summary>
    public enum GameMode { Classic, Survival, NORMAL = Classic }

    [Header("Game Mode")]
    public GameMode gameMode;

    [Header("Game Variables")]
    public GameObject[] duckPrefabsSurvival;
    /// <summary>
    /// Only the entry at randomEnv is active. Each needs an EnvironmentCharacter and, under the
    /// character child picked by its charNum, a third child that is the empty-handed dog.
    /// </summary>
    public GameObject[] Environments;
    public GameObject[] DogEmptyHand;
    public GameObject[] DogAndDuck;
    /// <summary>
    /// Levels 1 and 2 draw from the first two entries, and later levels from the first three.
    /// </summary>
    public GameObject[] duckPrefabs;
    public GameObject duckSelected;
    /// <summary>
    /// Latest spawned duck; the Classic life-loss coroutines hide or destroy this one, so Classic
    /// relies on one duck being in play at a time.
    /// </summary>
    public GameObject duckInstance;
    /// <summary>
    /// Spawn points 0 to 3 launch ducks upward; any other index launches them leftward.
    /// </summary>
    public Transform[] spawnPoints;
    /// <summary>
    /// Ducks a bomb can reach; cleared by the bomb and by both destroy-all coroutines.
    /// </summary>
    public List<GameObject> duckInstances = new List<GameObject>();

    UIManager uiManager;
    GameObject emptyHandDog;

    /// <summary>
    /// Copied from the active environment so the right character child holds the dog.
    /// </summary>
    int charNum;

    /// <summary>
    /// Set once the video revive chance is used or its fill bar runs out; after that, running out
    /// of lives ends the game at once.
    /// </summary>
    [HideInInspector]
    public bool videoAvailed = false;

    /// <summary>
    /// Live ducks counted for the Survival spawn cap; raised at spawn, lowered by hits and bombs,
    /// reset on revive.
    /// </summary>
    [HideInInspector]
    public int duckCount = 0;

    [HideInInspector]
    public bool ONEavail;

    /// <summary>
    /// Countdown to the next Survival spawn: the first comes after 3 s, then it is reset to
    /// interval each time.
    /// </summary>
    float duckSpawnInterval = 3;
    public int level = 1;
    public int randomEnv = 1;
    int total_score;
    /// <summary>
    /// Survival spawn gap in seconds; drops from 2.5 to 1.5 once survivalDifficultyIncrease runs
    /// out.
    /// </summary>
    float interval = 2.5f;
    /// <summary>
    /// Runs from 0 to 3 and equals the number of visible shot icons, so shots[shotsLeft - 1] is the
    /// icon to hide on a miss.
    /// </summary>
    int shotsLeft = 3;
    /// <summary>
    /// lives[livesLeft - 1] is hidden just before each decrement, so a life is only taken while
    /// this is at least 1.
    /// </summary>
    int livesLeft = 3;
    bool stopDifficulty;
    /// <summary>
    /// Seconds of Survival play before the spawn gap shortens; a one-time step guarded by
    /// stopDifficulty.
    /// </summary>
    float survivalDifficultyIncrease = 36;
    bool bombUsed;
    /// <summary>
    /// Makes only the first SpawnDuck wait 4 s and switch the music; later spawns wait 2.3 s.
    /// </summary>
    bool first_time = true;
    bool spawnDucks = true;

    [HideInInspector]
    public bool videoClicked;
    /// <summary>
    /// Ducks finished in the current Classic level, hit or lost; it indexes the ducks icons, and
    /// reaching 10 raises the level and starts NextLevel, which resets it to 0.
    /// </summary>
    int duckCounter = 0;
    int dir;

    int point;
    float total_time;
    float time = 1;

    /// <summary>
    /// Set when lives run out; in both modes it starts the fill bar in Update, and Survival ignores
    /// clicks while it is set.
    /// </summary>
    [HideInInspector]
    public bool gameover;

    /// <summary>
    /// Classic clicks count only while this is true; it is set at spawn and cleared on a hit or a
    /// life loss, so clicks between ducks cost no shots.
    /// </summary>
    [HideInInspector]
    public bool duckSpawned = false;
    /// <summary>
    /// Set after the first 4 s spawn wait; Survival ignores clicks until then.
    /// </summary>
    bool gamestarted = false;

    [HideInInspector]
    public float xPos;

    private void Start()
    {
        // Time.timeScale is global and OnBombPress sets it to 0, so the round starts by restoring
        // normal speed.
        Time.timeScale = 1;

        if (!instance)
        {
            instance = this;
        }

        uiManager = UIManager.instance;

        spawnDucks = true;
        // A missing key reads as 0, so Classic is the default; any nonzero value selects Survival.
        gameMode = PlayerPrefs.GetInt("mode") == 0 ? GameMode.Classic : GameMode.Survival;

        if (gameMode == GameMode.Classic)
        {
            uiManager.classicItems.SetActive(true);
        }
        else
        {
            uiManager.classicItems.SetActive(false);
        }

        // The integer Random.Range excludes its maximum, so the default envRange of 2 picks 0 or
        // 1; envRange must not exceed Environments.Length.
        randomEnv = UnityEngine.Random.Range(0, PlayerPrefs.GetInt("envRange", 2));

        Environments[randomEnv].SetActive(true);
        Environments[randomEnv].GetComponent<EnvironmentCharacter>().ActivePlayer();

        level = 1;

        uiManager.score_text.text = total_score.ToString();

        // The first spawn for both modes; in Survival the Update timer adds more from here on.
        StartCoroutine(SpawnDuck());
    }

    void Update()
    {
        print(interval);

        if (gameMode == GameMode.Classic)
        {
            // A Classic click counts only while a duck is in flight and the pointer is not over
            // UI.
            if (Input.GetMouseButtonDown(0) && duckSpawned && !IsPointerOverUIObject())
            {
                // A zero-direction raycast tests only the collider under the click point.
                RaycastHit2D botClickTarget = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    UIManager.instance.GetComponents<AudioSource>()[0].Play();
                }

                if (botClickTarget.collider != null && botClickTarget.collider.tag == "duck")
                {
                    // Lifetime count of ducks hit, kept in PlayerPrefs across sessions.
                    PlayerPrefs.SetInt("totalDucks", PlayerPrefs.GetInt("totalDucks", 0) + 1);
                    total_score += botClickTarget.collider.gameObject.GetComponent<BlackDuck>().score;
                    PlayerPrefs.SetInt("score", total_score);
                    uiManager.score_text.text = total_score.ToString();
                    xPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;

                    // Clearing this before the duck falls stops later clicks from costing shots
                    // until the next duck spawns.
                    duckSpawned = false;

                    // Retagging drops the duck from later "duck" raycasts and from the destroy-all
                    // tag searches.
                    botClickTarget.collider.gameObject.tag = "destroy";
                    if (dir == 0)
                    {
                        botClickTarget.collider.gameObject.GetComponent<BlackDuck>().MoveAndAnim(0, 0, 6);
                    }
                    else
                    {
                        botClickTarget.collider.gameObject.GetComponent<BlackDuck>().MoveAndAnim(0, 0, 5);
                    }

                    StartCoroutine(DuckFall(botClickTarget.collider.gameObject));

                    // The icon index is the count before the increment, so it stays within 0 to 9
                    // in a ten-duck level.
                    uiManager.ducks[duckCounter].SetActive(true);
                    duckCounter++;
                    // On the tenth duck, DuckFall sees duckCounter at 10 and skips spawning, so
                    // NextLevel spawns the next duck after its 6 s wait.
                    if (duckCounter == 10)
                    {
                        level++;
                        StartCoroutine(NextLevel());
                    }
                    shotsLeft = 3;
                    for (int i = 0; i < shotsLeft; i++)
                    {
                        uiManager.shots[i].SetActive(true);
                    }


                }
                else
                {
                    // With 3 shots, the first miss hides shots[2], the second shots[1] and the
                    // third shots[0].
                    uiManager.shots[shotsLeft - 1].SetActive(false);
                    shotsLeft--;
                    if (shotsLeft == 0)
                    {
                        // The coroutine clears duckSpawned before its first wait, so clicks stop
                        // counting until the next duck.
                        StartCoroutine(ReduceLiveForShotsEnd());
                    }
                }
            }


            if (videoAvailed == false && gameover && !videoClicked)
            {
                // The bar grows 0.2 per second, so it fills from empty in about 5 s unless
                // videoClicked is set.
                UIManager.instance.watchFill.fillAmount += 0.2f * Time.deltaTime;
                if (UIManager.instance.watchFill.fillAmount >= 1)
                {
                    Debug.Log("Fill AMOUNT IS FULLLLL");
                    UIManager.instance.watchVideoPopup.SetActive(false);
                    UIManager.instance.watchFill.gameObject.SetActive(false);
                    videoAvailed = true;
                    // Once the bar is full, the revive offer is spent and the final game-over
                    // screen shows.
                    uiManager.GameOver();
                }
            }
        }


        if (gameMode == GameMode.Survival)
        {
            if (!stopDifficulty)
            {
                // After 36 s of Survival play, the spawn gap shortens once and the countdown
                // stops.
                survivalDifficultyIncrease -= Time.deltaTime;
                if (survivalDifficultyIncrease <= 0)
                {
                    interval = 1.5f;
                    stopDifficulty = true;
                }
            }

            // No duckSpawned check here, since several Survival ducks fly at once; clicks wait for
            // the first spawn and stop at game over.
            if (Input.GetMouseButtonDown(0) && !gameover && !IsPointerOverUIObject() && gamestarted)
            {
                RaycastHit2D botClickTarget = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    UIManager.instance.GetComponents<AudioSource>()[0].Play();
                }

                if (botClickTarget.collider != null && botClickTarget.collider.tag == "duck")
                {
                    PlayerPrefs.SetInt("totalDucks", PlayerPrefs.GetInt("totalDucks", 0) + 1);
                    // Lowering the count at the hit frees a spawn slot under the cap of 8.
                    duckCount--;
                    // The destroyed flag makes the bomb skip this duck.
                    botClickTarget.collider.gameObject.GetComponent<BlackDuck>().destroyed = true;

                    total_score += botClickTarget.collider.gameObject.GetComponent<BlackDuck>().score;
                    PlayerPrefs.SetInt("score", total_score);
                    uiManager.score_text.text = total_score.ToString();
                    xPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;

                    botClickTarget.collider.gameObject.tag = "destroy";
                    if (dir == 0)
                    {
                        botClickTarget.collider.gameObject.GetComponent<BlackDuck>().MoveAndAnim(0, 0, 6);
                    }
                    else
                    {
                        botClickTarget.collider.gameObject.GetComponent<BlackDuck>().MoveAndAnim(0, 0, 5);
                    }

                    StartCoroutine(DuckFall(botClickTarget.collider.gameObject));

                    shotsLeft = 3;
                    for (int i = 0; i < shotsLeft; i++)
                    {
                        uiManager.shots[i].SetActive(true);
                    }


                }
                else if (botClickTarget.collider != null && botClickTarget.collider.tag == "red duck")
                {
                    duckCount--;
                    botClickTarget.collider.gameObject.GetComponent<BlackDuck>().destroyed = true;

                    // In Survival this coroutine takes the life at once, with no wait.
                    StartCoroutine(ReduceLiveForShotsEnd());

                    xPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;

                    // A different retag, so this duck drops out of the tag searches too.
                    botClickTarget.collider.gameObject.tag = "red destroy";
                    if (dir == 0)
                    {
                        botClickTarget.collider.gameObject.GetComponent<BlackDuck>().MoveAndAnim(0, 0, 6);
                    }
                    else
                    {
                        botClickTarget.collider.gameObject.GetComponent<BlackDuck>().MoveAndAnim(0, 0, 5);
                    }

                    StartCoroutine(DuckFall(botClickTarget.collider.gameObject));

                    shotsLeft = 3;
                    for (int i = 0; i < shotsLeft; i++)
                    {
                        uiManager.shots[i].SetActive(true);
                    }
                }
                else
                {
                    uiManager.shots[shotsLeft - 1].SetActive(false);
                    shotsLeft--;
                    if (shotsLeft == 0)
                    {
                        StartCoroutine(ReduceLiveForShotsEnd());
                    }
                }
            }

            if (spawnDucks)
            {
                // The timer runs only while 8 or fewer ducks are counted; SpawnDuck raises
                // duckCount before its wait, so a pending spawn already counts.
                if (duckCount <= 8)
                {
                    duckSpawnInterval -= Time.deltaTime;

                    if (duckSpawnInterval <= 0)
                    {
                        // Started by name, which lets the StopCoroutine("SpawnDuck") calls in the
                        // life-loss code cancel it.
                        StartCoroutine("SpawnDuck");
                        duckSpawnInterval = interval;
                    }
                }
            }

            if (videoAvailed == false && gameover && !videoClicked)
            {
                UIManager.instance.watchFill.fillAmount += 0.2f * Time.deltaTime;
                if (UIManager.instance.watchFill.fillAmount >= 1)
                {
                    Debug.Log("Fill AMOUNT IS FULLLLL");
                    UIManager.instance.watchVideoPopup.SetActive(false);
                    UIManager.instance.watchFill.gameObject.SetActive(false);
                    videoAvailed = true;
                    // Survival's timeout also halts the spawn timer and every running coroutine.
                    spawnDucks = false;
                    uiManager.GameOver();
                    StopAllCoroutines();
                    gameover = true;
                    print("survival gameover");
                }
            }
        }
    }

    /// <summary>
    /// Counts the duck at once, waits 4 s the first time and 2.3 s afterwards, then picks a prefab
    /// and a spawn point, instantiates the duck and sets its launch velocity and animation blend.
    /// </summary>
    public IEnumerator SpawnDuck()
    {
        if (gameMode == GameMode.Classic)
        {
            duckCount++;
            if (first_time)
            {
                yield return new WaitForSeconds(4f);
                gamestarted = true;
                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    uiManager.GetComponents<AudioSource>()[10].Stop();
                    uiManager.GetComponents<AudioSource>()[9].Play();
                }
                first_time = false;
            }
            else
            {
                yield return new WaitForSeconds(2.3f);
            }
            


            // Range(0, 2) gives 0 or 1; from level 3, Range(0, 3) adds index 2.
            if (level <= 2)
            {
                duckSelected = duckPrefabs[UnityEngine.Random.Range(0, 2)];
            }
            else
            {
                duckSelected = duckPrefabs[UnityEngine.Random.Range(0, 3)];
            }

            point = UnityEngine.Random.Range(0, spawnPoints.Length);

            duckInstance = Instantiate(duckSelected, spawnPoints[point].position, Quaternion.identity);
            duckInstances.Add(duckInstance);
            duckSpawned = true;

            // Ducks from points 0 to 3 rise at 2 units per second with blend 7; the others fly
            // left at 2 units per second with blend 0.
            if (point == 0 || point == 1 || point == 2 || point == 3)
            {
                duckInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 2f);
                duckInstance.GetComponent<Animator>().SetFloat("Blend", 7);

            }
            else
            {
                duckInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(-2f, 0);
                duckInstance.GetComponent<Animator>().SetFloat("Blend", 0);
            }
        }
        else
        {
            duckCount++;

            // In Survival the Update timer can start a second call at 3 s, while first_time is
            // still true, so that call also waits 4 s.
            if (first_time)
            {
                yield return new WaitForSeconds(4f);
                gamestarted = true;
                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    uiManager.GetComponents<AudioSource>()[10].Stop();
                    uiManager.GetComponents<AudioSource>()[9].Play();
                }
                first_time = false;
            }
            else
            {
                yield return new WaitForSeconds(2.3f);
            }
            
            // Four equally likely prefabs.
            int random = UnityEngine.Random.Range(0, 4);
            duckSelected = duckPrefabsSurvival[random];
            // This branch skips duckInstances, so bombs never reach this duck; the tag searches in
            // the destroy-all coroutines can still find it.
            if(random == 2)
            {
                point = UnityEngine.Random.Range(0, spawnPoints.Length);

                duckInstance = Instantiate(duckSelected, spawnPoints[point].position, Quaternion.identity);
                duckSpawned = true;

                if (point == 0 || point == 1 || point == 2 || point == 3)
                {
                    duckInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 2f);
                    duckInstance.GetComponent<Animator>().SetFloat("Blend", 7);

                }
                else
                {
                    duckInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(-2f, 0);
                    duckInstance.GetComponent<Animator>().SetFloat("Blend", 0);
                }
                
            }
            else
            {
                point = UnityEngine.Random.Range(0, spawnPoints.Length);

                duckInstance = Instantiate(duckSelected, spawnPoints[point].position, Quaternion.identity);
                duckInstances.Add(duckInstance);
                duckSpawned = true;

                if (point == 0 || point == 1 || point == 2 || point == 3)
                {
                    duckInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 2f);
                    duckInstance.GetComponent<Animator>().SetFloat("Blend", 7);

                }
                else
                {
                    duckInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(-2f, 0);
                    duckInstance.GetComponent<Animator>().SetFloat("Blend", 0);
                }
            }


        }

    }

    /// <summary>
    /// Classic: hides the missed duck, shows the empty-handed dog, starts the next duck only if a
    /// life will remain and the level goes on, then takes a life. Survival: takes a life at once.
    /// </summary>
    public IEnumerator ReduceLiveForTimeEnd()
    {
        if (gameMode == GameMode.Classic)
        {
            duckSpawned = false;
            // Hidden rather than destroyed here, so duckInstance stays valid until the Destroy at
            // the end.
            duckInstance.GetComponent<SpriteRenderer>().enabled = false;


            charNum = Environments[randomEnv].GetComponent<EnvironmentCharacter>().charNum;
            // The dog is the third child of the active character's child in the environment.
            emptyHandDog = Environments[randomEnv].transform.GetChild(charNum).GetChild(2).gameObject;
            emptyHandDog.SetActive(true);
            print("dog");

            // A realtime wait, so it still runs while a bomb popup holds the time scale at 0; the
            // 1.7 s wait below is scaled.
            yield return new WaitForSecondsRealtime(0.6f);
            print("sound");
            if (PlayerPrefs.GetInt("sound", 1) == 1)
            {
                UIManager.instance.GetComponents<AudioSource>()[3].Play();
            }

            // Checked before the decrement below: a livesLeft of 2 or more means at least one life
            // will remain.
            // The tenth duck's next one comes from NextLevel.
            if (livesLeft >= 2 && duckCounter < 9)
            {
                StartCoroutine(SpawnDuck());
            }

            yield return new WaitForSeconds(1.7f);

            if (PlayerPrefs.GetInt("sound", 1) == 1)
            {
                UIManager.instance.GetComponents<AudioSource>()[3].Stop();
            }

            emptyHandDog.SetActive(false);
            // With 3 lives, lives[2] is hidden first.
            uiManager.lives[livesLeft - 1].SetActive(false);
            livesLeft--;

            if (livesLeft == 0)
            {
                if (!videoAvailed)
                {
                    UIManager.instance.watchVideoPopup.SetActive(true);
                    UIManager.instance.watchFill.gameObject.SetActive(true);
                    gameover = true;
                }
                else
                {
                   uiManager.GameOver();
                }
                print("classic gameover");
            }
            else
            {
                // A lost duck still counts toward the ten in a level.
                duckCounter++;
                if (duckCounter == 10)
                {
                    level++;
                    StartCoroutine(NextLevel());
                }
                shotsLeft = 3;
                for (int i = 0; i < shotsLeft; i++)
                {
                    uiManager.shots[i].SetActive(true);
                }
            }
            // The next duck, started 0.6 s in, appears only after its 2.3 s wait, so at this
            // point, 2.3 s in, duckInstance still refers to the missed duck.
            Destroy(duckInstance);
        }
        else
        {
            uiManager.lives[livesLeft - 1].SetActive(false);
            livesLeft--;

            if (livesLeft == 0)
            {
                if (!videoAvailed)
                {
                    // Only cancels spawns started by name, that is, those from the Update timer.
                    StopCoroutine("SpawnDuck");
                    UIManager.instance.watchVideoPopup.SetActive(true);
                    UIManager.instance.watchFill.gameObject.SetActive(true);
                    spawnDucks = false;
                    // The video path removes ducks at once and again after 2.3 s.
                    StartCoroutine(DestroyAllDucksVideo());
                    gameover = true;
                }
                else
                {
                    StopCoroutine("SpawnDuck");
                    spawnDucks = false;
                    StartCoroutine(DestroyAllDucks());
                    uiManager.GameOver();
                    gameover = true;
                    print("survival gameover");
                }
            }
            else
            {
                shotsLeft = 3;
                for (int i = 0; i < shotsLeft; i++)
                {
                    uiManager.shots[i].SetActive(true);
                }
            }
        }


    }

    /// <summary>
    /// Same flow as ReduceLiveForTimeEnd, but Classic destroys the current duck at once and uses a
    /// scaled wait before the sound. Survival reaches it after three misses or a red-duck hit.
    /// </summary>
    public IEnumerator ReduceLiveForShotsEnd()
    {
        if (gameMode == GameMode.Classic)
        {
            duckSpawned = false;
            Destroy(duckInstance);

            charNum = Environments[randomEnv].GetComponent<EnvironmentCharacter>().charNum;
            print(charNum);
            emptyHandDog = Environments[randomEnv].transform.GetChild(charNum).GetChild(2).gameObject;
            emptyHandDog.SetActive(true);

            // A scaled wait, so it pauses while the time scale is 0.
            yield return new WaitForSeconds(0.6f);

            if (PlayerPrefs.GetInt("sound", 1) == 1)
            {
                UIManager.instance.GetComponents<AudioSource>()[3].Play();
            }

            // The tenth duck's next one comes from NextLevel.
            if (livesLeft >= 2 && duckCounter < 9)
            {
                StartCoroutine(SpawnDuck());
            }

            yield return new WaitForSeconds(1.7f);

            if (PlayerPrefs.GetInt("sound", 1) == 1)
            {
                UIManager.instance.GetComponents<AudioSource>()[3].Stop();
            }

            emptyHandDog.SetActive(false);
            // The index is taken before the decrement; with 1 life left, lives[0] is hidden and
            // livesLeft reaches 0.
            uiManager.lives[livesLeft - 1].SetActive(false);
            livesLeft--;

            if (livesLeft == 0)
            {
                if (!videoAvailed)
                {
                    UIManager.instance.watchVideoPopup.SetActive(true);
                    UIManager.instance.watchFill.gameObject.SetActive(true);
                    gameover = true;
                }
                else
                {
                    uiManager.GameOver();
                }
                print("classic gameover");
            }
            else
            {
                // As in the time-out path, a lost duck counts toward the level's ten.
                duckCounter++;
                if (duckCounter == 10)
                {
                    level++;
                    StartCoroutine(NextLevel());
                }
                shotsLeft = 3;
                for (int i = 0; i < shotsLeft; i++)
                {
                    uiManager.shots[i].SetActive(true);
                }
            }
            
            
        }
        else
        {
            uiManager.lives[livesLeft - 1].SetActive(false);
            livesLeft--;

            if (livesLeft == 0)
            {
                if (!videoAvailed)
                {
                    StopCoroutine("SpawnDuck");
                    UIManager.instance.watchVideoPopup.SetActive(true);
                    UIManager.instance.watchFill.gameObject.SetActive(true);
                    spawnDucks = false;
                    StartCoroutine(DestroyAllDucksVideo());
                    gameover = true;
                }
                else
                {
                    StopCoroutine("SpawnDuck");
                    spawnDucks = false;
                    StartCoroutine(DestroyAllDucks());
                    uiManager.GameOver();
                    gameover = true;
                    print("survival gameover");
                }
            }
            else
            {
                shotsLeft = 3;
                for (int i = 0; i < shotsLeft; i++)
                {
                    uiManager.shots[i].SetActive(true);
                }
            }
        }


    }

    /// <summary>
    /// Callers raise level before starting this, so the text shows the new level. It waits 6 s,
    /// clears the ten duck icons, swaps to a random environment and spawns the first duck.
    /// </summary>
    public IEnumerator NextLevel()
    {
        yield return new WaitForSeconds(6);
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            UIManager.instance.GetComponents<AudioSource>()[4].Play();
        }

        uiManager.levelText.text = level.ToString();
        Environments[randomEnv].SetActive(false);
        duckCounter = 0;
        for (int i = 0; i < 10; i++)
        {
            uiManager.ducks[i].SetActive(false);
        }
        // The same environment can be drawn again; since the old one was just deactivated, it is
        // simply reactivated.
        randomEnv = UnityEngine.Random.Range(0, PlayerPrefs.GetInt("envRange", 2));
        Environments[randomEnv].SetActive(true);
        Environments[randomEnv].GetComponent<EnvironmentCharacter>().ActivePlayer();
        StartCoroutine(SpawnDuck());

        AdsManager.Instance.SetEvent("Next Level loaded");

    }

    /// <summary>
    /// Shows the hit duck's first child, calls MoveAndAnim(0, -4, 4) after 1 s, and in Classic
    /// starts the next spawn 0.5 s later. With SpawnDuck's 2.3 s wait, the next duck appears about
    /// 3.8 s after the hit.
    /// </summary>
    IEnumerator DuckFall(GameObject duckHit)
    {
        duckHit.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        duckHit.GetComponent<BlackDuck>().MoveAndAnim(0, -4, 4);
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            UIManager.instance.GetComponents<AudioSource>()[2].Play();
        }

        yield return new WaitForSeconds(0.5f);
        if (gameMode == GameMode.Classic)
        {
            print("spawned");
            // At 10, NextLevel owns the next spawn; after game over, only a revive spawns again.
            if (duckCounter < 10 && !gameover)
            {
                StartCoroutine(SpawnDuck());
            }
        }
        
    }

    IEnumerator DestroyAllDucks()
    {
        // The 0.8 s delay lets the current frame's UI settle; ducks retagged "destroy" or "red
        // destroy" are not found and finish their fall.
        yield return new WaitForSeconds(0.8f);
        GameObject[] ducks = GameObject.FindGameObjectsWithTag("duck").Concat(GameObject.FindGameObjectsWithTag("red duck")).ToArray();
        foreach (GameObject duck in ducks)
        {
            Destroy(duck);
        }
        duckInstances.Clear();
    }

    IEnumerator DestroyAllDucksVideo()
    {
        GameObject[] ducks = GameObject.FindGameObjectsWithTag("duck").Concat(GameObject.FindGameObjectsWithTag("red duck")).ToArray();
        foreach (GameObject duck in ducks)
        {
            Destroy(duck);
        }


        // Searched again after 2.3 s, the same as SpawnDuck's later-spawn wait, so a duck from a
        // spawn that was already waiting is also removed.
        yield return new WaitForSeconds(2.3f);
        ducks = GameObject.FindGameObjectsWithTag("duck").Concat(GameObject.FindGameObjectsWithTag("red duck")).ToArray();
        foreach (GameObject duck in ducks)
        {
            Destroy(duck);
        }

        duckInstances.Clear();
    }


    bool IsPointerOverUIObject()
    {
        // True when any UI raycaster reports a hit at the pointer; needs an EventSystem in the
        // scene.
        var eventDataCurrentPosition = new PointerEventData(EventSystem.current) { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) };
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Refills 3 lives and 3 shots, then restarts the Classic duck chain with a direct spawn.
    /// </summary>
    public void ReviveGameAfterVideoClassic()
    {
        print("revive classic0");
        livesLeft = 3;

        for (int i = 0; i < livesLeft; i++)
        {
            uiManager.lives[i].SetActive(true);
        }

        shotsLeft = 3;
        for (int i = 0; i < shotsLeft; i++)
        {
            uiManager.shots[i].SetActive(true);
        }

        StartCoroutine(SpawnDuck());
    }
    public void ReviveGameAfterVideoSurvival()
    {
        print("revive classic0");
        livesLeft = 3;

        for (int i = 0; i < livesLeft; i++)
        {
            uiManager.lives[i].SetActive(true);
        }

        shotsLeft = 3;
        for (int i = 0; i < shotsLeft; i++)
        {
            uiManager.shots[i].SetActive(true);
        }

        // Survival needs no direct spawn, since the Update timer resumes once this flag is set.
        // Every duck was cleared when the lives ran out, so the live count starts again from 0.
        duckCount = 0;
        spawnDucks = true;
    }

    /// <summary>
    /// Ends Survival straight away, whatever lives remain, clearing the live ducks after
    /// DestroyAllDucks' 0.8 s delay.
    /// </summary>
    public void SurvivalGameOver()
    {
        spawnDucks = false;
        StartCoroutine(DestroyAllDucks());
        uiManager.GameOver();
        gameover = true;
        print("survival gameover");
    }

    public void OnBombPress()
    {
        // Time stays frozen until OnBombCancel or the bomb coroutine sets the scale back to 1.
        Time.timeScale = 0;

        // With no bombs, the video offer shows instead of the confirm popup.
        if(uiManager.bombCount == 0)
        {
            uiManager.watchVideoBomb.SetActive(true);
            return;
        }

        uiManager.bombConfirmPopup.SetActive(true);
    }

    public void OnBombCancel()
    {
        Time.timeScale = 1;
    }

    public void OnBombYes()
    {
        // The bomb count is spent inside the coroutine, not here.
        StartCoroutine(DestroyAllDucksbyBomb());
    }

    public void UseBomb()
    {
        StartCoroutine(DestroyAllDucksbyBomb());
    }

    IEnumerator DestroyAllDucksbyBomb()
    {
        // Time must resume first, since the scaled 0.4 s wait below would never end at a time
        // scale of 0.
        Time.timeScale = 1;
        uiManager.bombCount --;
        // Saved so the remaining bombs carry over to later sessions.
        PlayerPrefs.SetInt("bombCount", uiManager.bombCount);
        uiManager.bombCountText.text = uiManager.bombCount.ToString();

        yield return new WaitForSeconds(0.4f);
        
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            uiManager.GetComponents<AudioSource>()[11].Play();
        }

        foreach (GameObject duck in duckInstances)
        {
            // Unity's null check treats destroyed objects as false, so ducks already removed are
            // skipped.
            if (duck && !duck.GetComponent<BlackDuck>().destroyed)
            {
                print("blast");
                duck.GetComponent<BlackDuck>().destroyed = true;
                duck.GetComponent<BlackDuck>().MoveAndAnim(0, 0, 10);
                // Each blasted duck frees a Survival spawn slot.
                duckCount--;
            }
        }

        // Tracked ducks that were already destroyed or shot are skipped by the tests above but still
        // cleared here.
        duckInstances.Clear();


    }
}
