/*
 * Reacts to enemies entering this object's 2D trigger. For commando, ninja, simple and zombie
 * tags, the phone vibrates, the enemy is unregistered from the UIManager and destroyed, the stored
 * "life" counter is raised, and the next of up to three heart icons is hidden. Bunny-tagged
 * enemies are only unregistered and destroyed.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public UIManager uiManager;

    public GameObject[] hearts;
    /// <summary>
    /// Next heart to hide; it stops at 3, so hearts needs at least three entries, and later hits
    /// still raise the stored counter.
    /// </summary>
    int heartsIndex =0;
    
    private void Awake()
    {
        // Looked up at Awake, replacing any value set in the inspector.
        uiManager = FindObjectOfType<UIManager>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "commando")
        {
            Handheld.Vibrate();
            uiManager.UnRegisterEnemyFromList(collision.gameObject.GetComponent<EnemyController>());
            Destroy(collision.gameObject);
            // Raised by one per enemy that gets through and kept in PlayerPrefs, so the count
            // carries across sessions.
            PlayerPrefs.SetInt("life", PlayerPrefs.GetInt("life") + 1);

            // After three hits, no heart is left to hide.
            if(heartsIndex<= 2)
            {
                hearts[heartsIndex].SetActive(false);
                heartsIndex++;
            }
            
        }

        if (collision.gameObject.tag == "ninja")
        {
            Handheld.Vibrate();
            uiManager.UnRegisterEnemyFromList(collision.gameObject.GetComponent<EnemyController>());
            Destroy(collision.gameObject);

            PlayerPrefs.SetInt("life", PlayerPrefs.GetInt("life") + 1);
            if (heartsIndex <= 2)
            {
                hearts[heartsIndex].SetActive(false);
                heartsIndex++;
            }
        }

        if (collision.gameObject.tag == "simple")
        {
            Handheld.Vibrate();
            uiManager.UnRegisterEnemyFromList(collision.gameObject.GetComponent<EnemyController>());
            Destroy(collision.gameObject);
            PlayerPrefs.SetInt("life", PlayerPrefs.GetInt("life") + 1);
            if (heartsIndex <= 2)
            {
                hearts[heartsIndex].SetActive(false);
                heartsIndex++;
            }
        }

        if (collision.gameObject.tag == "zombie")
        {
            Handheld.Vibrate();
            uiManager.UnRegisterEnemyFromList(collision.gameObject.GetComponent<EnemyController>());
            Destroy(collision.gameObject);
            PlayerPrefs.SetInt("life", PlayerPrefs.GetInt("life") + 1);
            if (heartsIndex <= 2)
            {
                hearts[heartsIndex].SetActive(false);
                heartsIndex++;
            }
        }

        // Bunnies are removed without vibration, a counter change or a lost heart.
        if (collision.gameObject.tag == "bunny")
        {
            uiManager.UnRegisterEnemyFromList(collision.gameObject.GetComponent<EnemyController>());
            Destroy(collision.gameObject);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
