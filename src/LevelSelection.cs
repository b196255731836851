/*
 * Level selection screen: it hides the lock on each level whose saved clear flag is 1, then stores
 * the chosen level id in PlayerPrefs and loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
public class LevelSelection : MonoBehaviour
{
    public GameObject[] levelLocks;
    private AudioSource bgMusic;
    // Start is called before the first frame update
    void Start()
    {
       if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowBanner();
        }
        // levelCompleteCount is reset to 0 each time this screen opens.
        PlayerPrefs.SetInt("levelCompleteCount", 0);
        bgMusic = GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            bgMusic.Play();
        }

        // Keys are 1-based and locks 0-based: levelClearedArray1 hides levelLocks[0].
        for (int i = 1; i <= levelLocks.Length; i++)
        {
            if (PlayerPrefs.GetInt("levelClearedArray" + i) == 1) 
            {
                levelLocks[i - 1].SetActive(false);
            }
        }

    }
   public void SelectLevel(int id)
    {  
        // LevelController reads this id; level 16 switches it to game-over handling.
        PlayerPrefs.SetInt("levelSelected", id);
        print("id= " + id);
        SceneManager.LoadScene("game");
    }
    public void BackToModeScreen()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnGamePause();
        }

        SceneManager.LoadScene("modeSelection");
    }
}
