using UnityEngine;

public class Achievements : MonoBehaviour
{
    // the locks game objects
    public GameObject[] locks;

    void Start()
    {
        // if the achievement is unlocked
        for (int i = 0; i < 6; i++)
        {
            // a missing key reads as 0, so the lock stays
            if (PlayerPrefs.GetInt("locked" + i) == 1)
            {
                // disable the lock
                locks[i].SetActive(false);
            }
        }
    }
}
