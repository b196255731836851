/*
 * Moves a Rigidbody2D enemy downward at runningSpeed, or diagonally down-left for a ninja, and
 * sends it sideways while still falling at runningSpeed when it enters a tagged side boundary. A
 * commando counts down a random 1.2 to 2.8 s timer in Update. When it runs out, a coroutine hides
 * it for 2.1 to 4.1 s by swapping the sprite, enlarging the scale, and disabling the collider and
 * animator. It then restores them, resumes vertical motion and sets the next countdown.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public float runningSpeed;
    public int zombieHealth=2;
    public bool isNinja;
    public bool isCommando;
    public bool isZombie;
    public bool isBunny;
    /// <summary>
    /// Ensures commandoPrevVelocity is captured only on the first hide, so every later hide
    /// restores that same vertical speed.
    /// </summary>
    bool velocitySaved;
    public Sprite commandoSprite;
    public Sprite commandoUndergroundSprite;
    public GameObject[] hearts;

    float undergroundTimer;
    float commandoPrevVelocity;
 
    // Start is called before the first frame update
    void Start()
    {
        undergroundTimer = Random.Range(1.2f, 2.8f);
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, -runningSpeed);
        if (isNinja)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(-runningSpeed, -runningSpeed);
            print("ninjaSpeed");
        }
    }


    System.Collections.IEnumerator CommandoUnderground()
    {
        GetComponent<SpriteRenderer>().sprite = commandoUndergroundSprite;
        GetComponent<Transform>().localScale =new Vector3(0.45f,0.45f,1);
        // With the collider off, the hidden commando cannot enter boundary triggers, so it cannot
        // bounce while it is stopped.
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Animator>().enabled = false;
        if(!velocitySaved)
        {
            commandoPrevVelocity = GetComponent<Rigidbody2D>().velocity.y;
            velocitySaved = true;
        }
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        print("velocity= "+ commandoPrevVelocity);
        yield return new WaitForSeconds(Random.Range(2.1f, 4.1f));
        GetComponent<SpriteRenderer>().sprite = commandoSprite;
        GetComponent<Transform>().localScale = new Vector3(0.4f, 0.4f, 1);
        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<Animator>().enabled = true;
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, commandoPrevVelocity);
        undergroundTimer = Random.Range(1.2f, 2.8f);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "leftBoundary")
        {
           // Left boundary sends the enemy right; right boundary sends it left. Each keeps the
           // downward speed equal to runningSpeed.
           GetComponent<Rigidbody2D>().velocity = new Vector2(runningSpeed, -runningSpeed);
        }

        if(collision.gameObject.tag == "rightBoundary")
        {
           GetComponent<Rigidbody2D>().velocity = new Vector2(-runningSpeed, -runningSpeed);
        }
    }




    // Update is called once per frame
    void Update()
    {

        if(isCommando)
        {
            // Only commandos count down. Other enemies never start the hide coroutine.
            undergroundTimer -= Time.deltaTime;

            if(undergroundTimer<0)
            {
                // Held off while hidden, so one hide runs at a time; the hide sets the next countdown.
                undergroundTimer = float.MaxValue;
                StartCoroutine(CommandoUnderground());
            }
        }

       
    }
}
