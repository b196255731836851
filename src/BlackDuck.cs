/*
 * Drives one duck on screen. Start reads the current level from GameController and sets the duck's
 * lifetime and wander timing, then Update counts both timers down each frame. Whenever the short
 * timer runs out, the duck plays a sound, draws a new interval, picks one of six moves, and
 * applies it through MoveAndAnim to its Rigidbody2D velocity and Animator "Blend". In NORMAL mode
 * this only runs once GameController reports duckSpawned. In other modes, isRed decides whether
 * timing out just removes the duck or also costs a life and drops it from duckInstances.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackDuck : MonoBehaviour
{
    [System.NonSerialized]
    GameController gc;

    /// <summary>
    /// Applied on each axis separately, so diagonal moves are faster: speed 2 gives a diagonal
    /// speed of about 2.83.
    /// </summary>
    public float speed;
    /// <summary>
    /// Checked only in the non-NORMAL branches; once true there, the duck stops moving and never
    /// times out.
    /// </summary>
    public bool destroyed = false;
    /// <summary>
    /// Lifetime in seconds. Start overwrites it for every level of 1 or more, so 20 stays only when
    /// level is below 1.
    /// </summary>
    public float total_time = 20;

    /// <summary>
    /// Bounds for the random delay between direction changes, drawn with the float Random.Range.
    /// </summary>
    public float min = 0.3f;
    public float max = 1;

    /// <summary>
    /// Seconds left until the next direction change.
    /// </summary>
    public float time;
    private int level = 1;
    int dir;
    public bool isRed = false;
    public int score = 500;
    float sound_time = 1;
    // Start is called before the first frame update
    void Start()
    {
         // The preference defaults to 1, so sound plays unless 0 was saved. This uses the second
         // AudioSource on the UIManager object, so that object needs at least two.
         if(PlayerPrefs.GetInt("sound", 1) == 1 ){
           UIManager.instance.GetComponents<AudioSource>()[1].Play();
    }
        // gc is cached here for Update, and Unity runs Start before the first Update, so it is set
        // in time.
        level = GameController.instance.level;
        gc = GameController.instance;
        // This delay survives only if no level branch matches, meaning level is below 1.
        time = UnityEngine.Random.Range(0.9f, 1.2f);
        // Example: level 3 gives an 8 s lifetime, a first move after 0.6–1 s, and later moves
        // every 0.4–0.9 s.
        if (level == 1)
        {
            total_time = 9f;
            min = 0.6f;
            max =1.3f;
            time = UnityEngine.Random.Range(0.9f, 1.1f);
        }
        else if( level == 2)
        {
            total_time = 9f;
            min = 0.4f;
            max =1.1f;
            time = UnityEngine.Random.Range(0.8f, 1.1f);
        }
        else if (level == 3)
        {
            total_time = 8f;
            min = 0.4f;
            max = 0.9f;
            time =UnityEngine.Random.Range(0.6f, 1);
        }
        else if (level == 4)
        {
            total_time = 8f;
            min = 0.3f;
            max = 0.9f;
            time = UnityEngine.Random.Range(0.6f, 1);
        }
        else if (level == 5)
        {
            total_time = 7f;
            min = 0.3f;
            max = 0.8f;
            time = UnityEngine.Random.Range(0.5f, 1);
        }
        else if (level >= 6)
        {
            total_time = 7f;
            min = 0.2f;
            max = 0.8f;
            time = UnityEngine.Random.Range(0.4f, 0.9f);
        }

    }

    public void SetActive(bool flag)
    {
        // While inactive, Update does not run, so both timers pause.
        gameObject.SetActive(flag);
    }
    void Update()
    {

        if (gc.gameMode == GameController.GameMode.NORMAL)
        {
            // Until duckSpawned is true, neither timer advances and the duck keeps its current
            // velocity.
            if (gc.duckSpawned)
            {
                total_time -= Time.deltaTime;
                time -= Time.deltaTime;
                if (time <= 0)
                {
                  if (PlayerPrefs.GetInt("sound", 1) == 1)
                   {
                    UIManager.instance.GetComponents<AudioSource>()[1].Play();
                }
                    time = UnityEngine.Random.Range(min, max);
                    // The int overload excludes the upper bound, so dir is 0 to 5 and every branch
                    // below can be chosen.
                    dir = UnityEngine.Random.Range(0, 6);
                    if (dir == 0)
                    {
                        MoveAndAnim(-speed, 0, 0);
                    }
                    else if (dir == 1)
                    {
                        MoveAndAnim(speed, 0, 1);
                    }
                    else if (dir == 2)
                    {
                        MoveAndAnim(-speed, speed, 2);
                    }
                    else if (dir == 3)
                    {
                        MoveAndAnim(speed, speed, 3);
                    }
                    else if (dir == 4)
                    {
                        MoveAndAnim(0, speed, 7);
                    }
                    else if (dir == 5)
                    {
                        MoveAndAnim(0, -speed, 8);
                    }
                    
                }
                // In NORMAL mode, timing out hands the life loss to a GameController coroutine;
                // the duck is not destroyed or uncounted here.
                if(total_time <= 0)
                {
                    StartCoroutine(gc.ReduceLiveForTimeEnd());

                }
            }
        }

        else
        {
            // Red ducks and regular ducks move the same way and differ only in what happens when
            // their lifetime ends.
            if (isRed)
            {
                if (!destroyed)
                {
                    total_time -= Time.deltaTime;
                    time -= Time.deltaTime;
                    if (time <= 0)
                    {
                    if(PlayerPrefs.GetInt("sound", 1) == 1 ){
                    UIManager.instance.GetComponents<AudioSource>()[1].Play();
                }
                        time = UnityEngine.Random.Range(min, max);
                        dir = UnityEngine.Random.Range(0, 6);
                        if (dir == 0)
                        {
                            MoveAndAnim(-speed, 0, 0);
                        }
                        else if (dir == 1)
                        {
                            MoveAndAnim(speed, 0, 1);
                        }
                        else if (dir == 2)
                        {
                            MoveAndAnim(-speed, speed, 2);
                        }
                        else if (dir == 3)
                        {
                            MoveAndAnim(speed, speed, 3);
                        }
                        else if (dir == 4)
                        {
                            MoveAndAnim(0, speed, 7);
                        }
                        else if (dir == 5)
                        {
                            MoveAndAnim(0, -speed, 8);
                        }
                    }
                    if (total_time <= 0)
                    {
                        // A red duck that times out lowers duckCount but costs no life and is not
                        // removed from duckInstances.
                        gc.duckCount--;
                        Destroy(gameObject);
                    }
                }

            }
            else
            {

                if (!destroyed)
                {
                    total_time -= Time.deltaTime;
                    time -= Time.deltaTime;
                    if (time <= 0)
                    {
                    if(PlayerPrefs.GetInt("sound", 1) == 1 ){
                    UIManager.instance.GetComponents<AudioSource>()[1].Play();
                }
                        time = UnityEngine.Random.Range(min, max);
                        dir = UnityEngine.Random.Range(0, 6);
                        if (dir == 0)
                        {
                            MoveAndAnim(-speed, 0, 0);
                        }
                        else if (dir == 1)
                        {
                            MoveAndAnim(speed, 0, 1);
                        }
                        else if (dir == 2)
                        {
                            MoveAndAnim(-speed, speed, 2);
                        }
                        else if (dir == 3)
                        {
                            MoveAndAnim(speed, speed, 3);
                        }
                        else if (dir == 4)
                        {
                            MoveAndAnim(0, speed, 7);
                        }
                        else if (dir == 5)
                        {
                            MoveAndAnim(0, -speed, 8);
                        }
                    }
                    if (total_time <= 0)
                    {
                        gc.duckCount--;
                        StartCoroutine(gc.ReduceLiveForTimeEnd());
                        // Removed from the list before Destroy, which only takes effect at the end
                        // of the frame, so duckInstances does not keep a reference to a destroyed
                        // object.
                        gc.duckInstances.Remove(gameObject);
                        Destroy(gameObject);
                    }
                }

        
            }
        }
    }
    /// <summary>
    /// Sets the velocity outright rather than adding to it, so each move replaces the last. dir is
    /// the Blend value, not the random pick: picks 4 and 5 map to 7 and 8.
    /// </summary>
    public void MoveAndAnim(float x,float y,int dir)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(x, y);
        GetComponent<Animator>().SetFloat("Blend", dir);

    }

    /// <summary>
    /// Destroys the duck without changing duckCount or duckInstances, so any bookkeeping is left to
    /// the caller.
    /// </summary>
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
