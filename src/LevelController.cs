/*
 * Runs one play session: it spawns enemies on a timer in waves, reacts to taps that score, kill or
 * fail, and records fail and wave-end states in PlayerPrefs keys. GenerateEnemy is driven by
 * InvokeRepeating. Update cancels it when a wave's spawn count is reached and restarts it through
 * Wait. When newCharacterIntroduced holds spawning back at Start, a tap on the dialog box starts
 * it instead. Each spawned enemy is registered with the UIManager and unregistered when tapped to
 * death. After the last wave, control passes to UIManager.CheckIfLevelCleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Found once in Awake; it supplies the AudioSources, keeps the enemy list and checks for a
    /// level clear.
    /// </summary>
    UIManager uiManager;
    /// <summary>
    /// Repeat interval for GenerateEnemy, read only when InvokeRepeating is called. GenerateEnemy
    /// overwrites it, so a new value takes effect only at the next restart of spawning.
    /// </summary>
    public float spawnTime;
    GameObject enemySpawned;

    //Used to Respawn Cracked Objects
    private GameObject simpleCrackedHitObject, ninjaCrackedHitObject, commandoCrackedHitObject, zombieCrackedHitObject;
    /// <summary>
    /// Enemy prefabs are picked at random. spawningPoints needs at least five entries, since only
    /// indexes 0 to 4 are chosen.
    /// </summary>
    public GameObject[] enemies, spawningPoints;
    public GameObject simpleCracked, ninjaCracked, commandoCracked, commandoUnderground, zombieCracked;
    /// <summary>
    /// Progress bar that grows with every spawn; it is hidden for level 16.
    /// </summary>
    public Slider bunnySlider;

    public bool lastWaveFinished;
    /// <summary>
    /// numOfEnemiesGenerated counts spawns in the current wave and is reset to 0 at each wave end;
    /// numOfEnemiesOfLevel is the spawn count per wave.
    /// </summary>
    public int numOfEnemiesGenerated, numOfEnemiesOfLevel, maxWavesOfLevel;
    /// <summary>
    /// Zero-based index of the current wave; GenerateEnemy uses it to pick enemy speed and spawn
    /// interval.
    /// </summary>
    private int waveCount;
    /// <summary>
    /// When set, Start does not begin spawning, and a tap on the dialogBox object starts it.
    /// </summary>
    public bool newCharacterIntroduced;

    public Text text;

    private void Awake()
    {
        // Done in Awake so the reference is in place before Start and the first Update use it.
        uiManager = FindObjectOfType<UIManager>();
    }

    private void Start()
    {
        // Restores normal time in case an earlier scene left the time scale changed.
        Time.timeScale = 1;
        // Level 16 shows no progress slider and ends with gameOver instead of levelFailed.
        if (PlayerPrefs.GetInt("levelSelected") == 16)
        {
            bunnySlider.gameObject.SetActive(false);
        }
        if(!newCharacterIntroduced)
        {
            // First spawn after 1 second, then one every spawnTime seconds.
            InvokeRepeating("GenerateEnemy", 1, spawnTime);
        }
    }
    IEnumerator Wait()
    {
        // Together with the 1 second initial delay on the next line, the break between waves lasts
        // 2.5 seconds before the next spawn.
        yield return new WaitForSeconds(1.5f);
        InvokeRepeating("GenerateEnemy", 1, spawnTime);
    }

    /// <summary>
    /// Reads the hit object from its field at the start. StartCoroutine runs up to the first yield
    /// at once, so the position is taken before the caller destroys the enemy. The other three
    /// effect coroutines work the same way.
    /// </summary>
    IEnumerator SimpleCracked()
    {

        GameObject simpleCrackedSpawn = Instantiate(simpleCracked, simpleCrackedHitObject.transform.position, Quaternion.identity);


        yield return new WaitForSeconds(1f);

        // The effect stays for one second.
        Destroy(simpleCrackedSpawn);
    }

    IEnumerator NinjaCracked()
    {

        GameObject ninjaCrackedSpawn = Instantiate(ninjaCracked, ninjaCrackedHitObject.transform.position, Quaternion.identity);


        yield return new WaitForSeconds(1f);

        Destroy(ninjaCrackedSpawn);
    }

    IEnumerator CommandoCracked()
    {

        GameObject commandoCrackedSpawn = Instantiate(commandoCracked, commandoCrackedHitObject.transform.position, Quaternion.identity);


        yield return new WaitForSeconds(1f);

        Destroy(commandoCrackedSpawn);
    }
    IEnumerator ZombieCracked()
    {

        GameObject zombieCrackedSpawn = Instantiate(zombieCracked, zombieCrackedHitObject.transform.position, Quaternion.identity);


        yield return new WaitForSeconds(1f);

        Destroy(zombieCrackedSpawn);
    }

    private void Update()
    {
        #region Touch
        //Main game code 
        if (Input.GetMouseButtonDown(0))
        {
            // A zero direction makes this a point test at the tap position. A tap on nothing hits no
            // collider and is ignored.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero); //Raycast2D is for 2d games 
            if (hit.collider == null)
            {
                return;
            }

            // The tag picks the reaction: simple gives 10 points, ninja 16, commando 19 and zombie
            // 21 on its final hit, while a bunny fails the level.
            if (hit.collider.tag == "simple")
            {
                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    // Index 3 of the UIManager object's AudioSources is the kill sound, so that
                    // object needs at least four AudioSource components.
                    uiManager.GetComponents<AudioSource>()[3].Play();
                }
                PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 10);
                
                // Order matters: the field is set first, the coroutine then reads it, and the
                // enemy is destroyed last, so the effect appears where the enemy was.
                simpleCrackedHitObject = hit.collider.gameObject;
                StartCoroutine(SimpleCracked());
                // The enemy is unregistered while its component reference is still live, before
                // Destroy.
                uiManager.UnRegisterEnemyFromList(hit.collider.gameObject.GetComponent<EnemyController>());
                Destroy(hit.collider.gameObject);
                
                
            }
            else if (hit.collider.tag == "ninja")
            {
                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    uiManager.GetComponents<AudioSource>()[3].Play();
                }
                PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 16);
                ninjaCrackedHitObject = hit.collider.gameObject;
                StartCoroutine(NinjaCracked());
                uiManager.UnRegisterEnemyFromList(hit.collider.gameObject.GetComponent<EnemyController>());
                Destroy(hit.collider.gameObject);


            }
            else if (hit.collider.tag == "bunny")
            {
                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    uiManager.GetComponents<AudioSource>()[2].Play();
                }
                // A bunny tap stops all further spawning.
                CancelInvoke();
                hit.collider.transform.GetChild(0).gameObject.SetActive(true);
                GameObject[] bunnies = GameObject.FindGameObjectsWithTag("bunny");
                for (int i = 0; i < bunnies.Length; i++)
                {
                    // Freezes every bunny in the scene in place and stops its animation, so the
                    // field stops at the moment of failure.
                    bunnies[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezePositionX;
                    bunnies[i].GetComponent<Animator>().enabled = false;
                }
                Handheld.Vibrate();
                // The failure is signalled through this PlayerPrefs key; nothing here changes the
                // scene.
                PlayerPrefs.SetInt("levelFailed", 1);

            }
            else if (hit.collider.tag == "commando")
            {
                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    uiManager.GetComponents<AudioSource>()[3].Play();
                }
                PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 19);
                commandoCrackedHitObject = hit.collider.gameObject;
                StartCoroutine(CommandoCracked());
                uiManager.UnRegisterEnemyFromList(hit.collider.gameObject.GetComponent<EnemyController>());
                Destroy(hit.collider.gameObject);


            }
            else if (hit.collider.tag == "zombie")
            {
                if (PlayerPrefs.GetInt("sound", 1) == 1)
                {
                    uiManager.GetComponents<AudioSource>()[1].Play();
                }
                // Each tap takes one health, and the zombie dies only when health reaches exactly
                // 0. For example, health 3 needs three taps, and the first two only play the hit
                // sound at index 1.
                hit.collider.GetComponent<EnemyController>().zombieHealth--;
                if (hit.collider.GetComponent<EnemyController>().zombieHealth == 0)
                {
                    PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 21);
                    zombieCrackedHitObject = hit.collider.gameObject;
                    StartCoroutine(ZombieCracked());
                    uiManager.UnRegisterEnemyFromList(hit.collider.gameObject.GetComponent<EnemyController>());
                    Destroy(hit.collider.gameObject);
                }

            }
            // Checked apart from the tag chain above. A tap on the dialog box starts the spawning
            // that Start held back, then removes the box.
            if(hit.collider.tag == "dialogBox")
            {
                InvokeRepeating("GenerateEnemy", 1, spawnTime);
                Destroy(hit.collider.gameObject);
                text.text = hit.collider.tag;
            }
        }
        #endregion
        #region FailLevel
        // The life key is checked every frame, so while it stays at 3 the CancelInvoke call and
        // the flag write repeat each frame.
        if (PlayerPrefs.GetInt("life") == 3)
        {
            CancelInvoke();
            if (PlayerPrefs.GetInt("levelSelected") == 16)
            {
                PlayerPrefs.SetInt("gameOver", 1);      // Game Over for Survial Mode
            }
            else
            {
                PlayerPrefs.SetInt("levelFailed", 1);
            }
        }
        #endregion
        #region EndLevel
        // End of a wave is reached by spawn count, not kills. The counter resets, so this fires
        // once per wave. After the last wave, lastWaveFinished is set, and the level is cleared at
        // once if its enemies are already gone.
        if(numOfEnemiesGenerated == numOfEnemiesOfLevel)
        {
            CancelInvoke();
            waveCount = waveCount + 1;
            numOfEnemiesGenerated = 0;
            // Example with maxWavesOfLevel 3: after waves 0 and 1 the count becomes 1 and then 2,
            // and Wait restarts spawning. After wave 2 it becomes 3, so the last-wave branch runs.
            if(waveCount < maxWavesOfLevel)
            {
                StartCoroutine(Wait());
            }
            else
            {
                lastWaveFinished = true;
                uiManager.CheckIfLevelCleared();
            }
        }    
        #endregion
    }

    /// <summary>
    /// Spawns one random enemy at a random point, registers it, tunes it to the wave, may add extra
    /// bunnies beside it, and then advances the slider and the wave counter.
    /// </summary>
    private void GenerateEnemy()
    {

        // Integer Random.Range excludes its upper bound, so the prefab index runs from 0 to
        // Length-1 and the spawn point from 0 to 4.
        enemySpawned = Instantiate(enemies[Random.Range(0, enemies.Length)], spawningPoints[Random.Range(0,5)].transform.position, Quaternion.identity);
        uiManager.RegisterEnemyToList(enemySpawned.GetComponent<EnemyController>());

        // Speed rises by wave: wave 0 keeps the prefab speed, then 4, 5, 6, 6.5, and 7 from wave 5
        // on. The interval lags one wave. Wave 0 runs at the inspector spawnTime and sets 0.9,
        // which wave 1 uses. Wave 1 sets 0.7 for wave 2, and from wave 5 on the interval stays at
        // 0.4.
        if (waveCount == 0)
        {
            spawnTime = 0.9f;
        }
        else if(waveCount == 1)
        {
            enemySpawned.GetComponent<EnemyController>().runningSpeed = 4;
            spawnTime = 0.7f;
        }
        else if(waveCount == 2)
        {
            enemySpawned.GetComponent<EnemyController>().runningSpeed = 5;           
            spawnTime = 0.5f;

        }
        else if(waveCount == 3)
        {
            enemySpawned.GetComponent<EnemyController>().runningSpeed = 6;
            spawnTime = 0.45f;

        }
        else if(waveCount == 4)
        {
            enemySpawned.GetComponent<EnemyController>().runningSpeed = 6.5f;
            spawnTime = 0.4f;

        }
        else if (waveCount == 5)
        {
            enemySpawned.GetComponent<EnemyController>().runningSpeed = 7;
          
        }
        else
        {
            enemySpawned.GetComponent<EnemyController>().runningSpeed = 7;
            
        }
        #region BunnyLogic
        // Two independent coin flips may each add a copy of enemies[1] one unit to the left or
        // right, at the same height, with z 0 and the same speed. The left copy is skipped when x
        // is exactly -2, the right one when x is exactly 2. These extras are registered but do not
        // count toward the wave or the slider.
        if (enemySpawned.GetComponent<EnemyController>().isBunny)
        {
            if (Random.Range(0, 2) == 1)
            {
                if (enemySpawned.transform.position.x != -2)
                {
                    GameObject generatedBunny = Instantiate(enemies[1], new Vector3((enemySpawned.transform.position.x) - 1, enemySpawned.transform.position.y,0), Quaternion.identity);
                    generatedBunny.GetComponent<EnemyController>().runningSpeed = enemySpawned.GetComponent<EnemyController>().runningSpeed;
                    uiManager.RegisterEnemyToList(generatedBunny.GetComponent<EnemyController>());
                }
            }
            if (Random.Range(0, 2) == 1)
            {
                if (enemySpawned.transform.position.x != 2)
                {
                    GameObject generatedBunny1 = Instantiate(enemies[1], new Vector3((enemySpawned.transform.position.x) + 1, enemySpawned.transform.position.y,0), Quaternion.identity);
                    generatedBunny1.GetComponent<EnemyController>().runningSpeed = enemySpawned.GetComponent<EnemyController>().runningSpeed;

                    uiManager.RegisterEnemyToList(generatedBunny1.GetComponent<EnemyController>());
                }
            }
        }
        #endregion
        // Each spawn adds 1/(enemies per wave × waves), so the slider reaches 1 at the final
        // spawn. For example, 10 per wave and 3 waves add 1/30 each time.
        bunnySlider.value += (1f / (numOfEnemiesOfLevel*maxWavesOfLevel));
        // Update compares this count on the next frame; reaching numOfEnemiesOfLevel ends the
        // wave.
        numOfEnemiesGenerated++;

    }
}
