using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Events;
#if UNITY_ANALYTICS
using UnityEngine.Analytics;
#endif

public class UIManager : MonoBehaviour
{
	public static UIManager instance = null;
	public Image watchFill;
	public GameObject bombConfirmPopup;
	public GameObject bombButton;
	public GameObject watchVideoBomb;
	public GameObject watchVideoPopup;
	public GameObject classicItems;
	public GameObject Items;
    public GameObject[] shots;
    public GameObject[] lives;
    public GameObject[] ducks;
    public Text score_text;
    public bool gameOverFlag = false;
	public GameObject[] levels;
	public GameObject gameOverItems;
	public GameObject levelFailedItems;
	public GameObject levelClearedItems;
	public GameObject pauseItems;
	public Text bombCountText;
	public Text levelText;
	public Text scoreText;
	public Text levelClearedScore;
	public Text gameOverScore;
	public Text gameOverHighScore;

	LevelController currentLevel;
	AudioSource bgMusic;
	List<EnemyController> levelEnemies = new List<EnemyController> ();
	public int bombCount;
	bool once;

	void OnEnable ()
	{
		if (!instance) {
			instance = this;
		}
		instance.watchFill.fillAmount = 0;

		bombCount = PlayerPrefs.GetInt ("bombCount", 0);
		bombCountText.text = bombCount.ToString ();
		if (PlayerPrefs.GetInt ("sound", 1) == 1)
		GetComponents<AudioSource> () [10].Play ();
	}

	void Start ()
	{
		bgMusic = GetComponents<AudioSource> () [9];
		currentLevel = FindObjectOfType<LevelController> ();

		
		PlayerPrefs.SetInt ("score", 0);
		PlayerPrefs.SetInt ("life", 0);
		PlayerPrefs.SetInt ("levelFailed", 0);
		PlayerPrefs.SetInt ("levelCleared", 0);
		PlayerPrefs.SetInt ("gameOver", 0);
	}
    public void GameOver()
    {
		StartCoroutine (RoutineGameOver ());
        
    }

    public IEnumerator RoutineGameOver()
    {
        bgMusic.Stop();
        yield return new WaitForSeconds(1);
		if (PlayerPrefs.GetInt ("sound", 1) == 1)
		GetComponents<AudioSource> () [11].Play ();
        gameOverItems.SetActive(true);
        gameOverScore.text = PlayerPrefs.GetInt("score").ToString();
       
        if (PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("highScore", 0))
        {
            PlayerPrefs.SetInt("highScore", PlayerPrefs.GetInt("score"));
            gameOverHighScore.text = PlayerPrefs.GetInt("score").ToString();
            LeaderBoardManager.Instance.PostScore(PlayerPrefs.GetInt("highScore"), "LEADERBOARD_ID");
            
                if (PlayerPrefs.GetInt("highScore", 0) > 20000)
                {
                    PlayerPrefs.SetInt("envRange", 3);
                    PlayerPrefs.SetInt("locked4", 1);
                }
                if (PlayerPrefs.GetInt("highScore", 0) > 50000)
                {
                    PlayerPrefs.SetInt("envRange", 4);
                    PlayerPrefs.SetInt("locked5", 1);
                }
                


        }
        else
        {
            gameOverHighScore.text = PlayerPrefs.GetInt("highScore").ToString();
        }



		
			if (PlayerPrefs.GetInt ("totalDucks", 0) >= 100) {
				PlayerPrefs.SetInt ("locked0", 1);
                PlayerPrefs.SetInt("Dog 2", 1);
                
            }
			if (PlayerPrefs.GetInt ("totalDucks", 0) >= 300) {
				PlayerPrefs.SetInt ("locked1", 1);
                PlayerPrefs.SetInt("Bear 2", 1);
            }
			if (PlayerPrefs.GetInt ("totalDucks", 0) >= 500) {
				PlayerPrefs.SetInt ("locked3", 1);
                PlayerPrefs.SetInt("Ice Dog", 1);
            }
			if (PlayerPrefs.GetInt ("totalDucks", 0) >= 1000) {
				PlayerPrefs.SetInt ("locked2", 1);
                PlayerPrefs.SetInt("Racoon 2", 1);
            }

        AdsManager.Instance.SetEvent("Game ended");


	}

	IEnumerator LevelFailed ()
	{
		yield return new WaitForSeconds (1);
		levelFailedItems.SetActive (true);
	}

	public void RegisterEnemyToList (EnemyController enemy)
	{
		levelEnemies.Add (enemy);
	}

	public void UnRegisterEnemyFromList (EnemyController enemy)
	{
		levelEnemies.Remove (enemy);

		/*ONLY IF LAST WAVE EMPTIED SHOW CLEARED LEVEL*/
		if (currentLevel.lastWaveFinished) {
			CheckIfLevelCleared ();
		}
	}

	public void CheckIfLevelCleared ()
	{

		if (levelEnemies.Count == 0) {
			PlayerPrefs.SetInt ("levelCleared", 1);
		}
	}

    IEnumerator LevelCleared()
    {
        PlayerPrefs.SetInt("levelClearedArray" + PlayerPrefs.GetInt("levelSelected"), 1);
        DestroyEverything();

        yield return new WaitForSeconds(1);
        levelClearedItems.SetActive(true);
        levelClearedScore.text = PlayerPrefs.GetInt("score").ToString();
    }

    void Update()
    {
        // The level game's running score and its end keys; the duck game has no LevelController.
        if (!currentLevel)
            return;
        scoreText.text = PlayerPrefs.GetInt("score").ToString();
        if (gameOverFlag)
            return;
        if (PlayerPrefs.GetInt("levelFailed") == 1)
            StartCoroutine(LevelFailed());
        else if (PlayerPrefs.GetInt("levelCleared") == 1)
            StartCoroutine(LevelCleared());
        else if (PlayerPrefs.GetInt("gameOver") == 1)
            GameOver();
        else
            return;
        gameOverFlag = true;
    }

    public void Retry()
    {
		if (PlayerPrefs.GetInt ("sound", 1) == 1)
			GetComponents<AudioSource> () [7].Play ();
		AdsManager.Instance.SetEvent("Retry Clicked");
        /*Show ads occaisonally on retry*/
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnGameFail();
        }
            SceneManager.LoadScene("game");
    }
    
    public void Pause()
    {
        AdsManager.Instance.SetEvent("Game Paused");
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {    
            GetComponents<AudioSource>()[7].Play();
            bgMusic.Stop();
        }
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnGamePause();
        }
        pauseItems.SetActive(true);
        Time.timeScale = 0;
        
    }

    public void Resume()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            GetComponents<AudioSource>()[8].Play();
            bgMusic.Play();
        }
        Time.timeScale = 1;
        pauseItems.SetActive(false);
        
    }

    public void goToLevelScreen()
    {
		if (PlayerPrefs.GetInt ("sound", 1) == 1)
			GetComponents<AudioSource> () [7].Play ();
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnHomeButton();
        }
        SceneManager.LoadScene("menu");
    }
    
    public void goToModeScreen()
    {
		if (PlayerPrefs.GetInt ("sound", 1) == 1)
			GetComponents<AudioSource> () [7].Play ();
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnHomeButton();
        }
        SceneManager.LoadScene("menu");
    }

    public void LoadNextLevel()
    {
        PlayerPrefs.SetInt("levelCompleteCount", PlayerPrefs.GetInt("levelCompleteCount") + 1);
        if (PlayerPrefs.GetInt("levelCompleteCount") % 2 == 0)
        {
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnGameComplete();
            }
        }

        if (PlayerPrefs.GetInt("levelSelected") <= 15)
        {
            PlayerPrefs.SetInt("levelSelected", PlayerPrefs.GetInt("levelSelected") + 1);

            SceneManager.LoadScene("game");
        }

    }

    void DestroyEverything()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("duck");
        foreach (GameObject o in objs)
        {
            Destroy(o);
        }
    }
    
	public void WatchVideo ()
	{
		watchVideoPopup.SetActive (false);
		watchFill.gameObject.SetActive (false);

        FindObjectOfType<GameController>().videoClicked = true;
     
		if (AdsManager.Instance.hasUnityAds_RewardedVideo ()) {
            AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
            AdsManager.Instance.ShowUnityAds_RewardedVideo (RewardType.Lives, 20);


        } else if (PlayerPrefs.GetInt ("mode") == 0) {
			StartCoroutine (RoutineGameOver ());
		} else {
            GameController.instance.SurvivalGameOver ();
			
		}
	}
	private void Instance_OnRewardedVideoCallBack (RewardVideoResults _result, RewardType _rewardType, int _valueOfReward) {
            if (_result == RewardVideoResults.Success) {
            if (_rewardType == RewardType.Lives) {
                if (PlayerPrefs.GetInt("mode") == 0) {
                    Time.timeScale = 1;
                    GameController.instance.gameover = false;
                    GameController.instance.ReviveGameAfterVideoClassic();
                    Invoke("videoavail", 1f);
                    
                } else {
                    Time.timeScale = 1;
                    GameController.instance.gameover = false;
                    GameController.instance.ReviveGameAfterVideoSurvival();
                    Invoke("videoavail", 1f);
                    
                }
                
                
            }
            AdsManager.Instance.SetEvent("Watched Video");

        }



        AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
	}
    void videoavail()
    {
        print("Fill ASDASFRFGRAEGWEHDTHWTHRERYJEYT IS FULLLLL");
        GameController.instance.videoAvailed = true;
    }

    public void WatchVideoForBomb()
    {
        Time.timeScale = 1;
        if (AdsManager.Instance)
        {
            if (AdsManager.Instance.hasUnityAds_RewardedVideo() && !once)
            {
                AdsManager.Instance.OnRewardedVideoCallBack += OnRewardedVideoCallBackBomb;
                AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Lives, 20);
                once = true;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    void OnRewardedVideoCallBackBomb(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
    {
        if (_result == RewardVideoResults.Success)
        {
            if (_rewardType == RewardType.Lives && PlayerPrefs.GetInt("mode") == 1)
            {
                bombCount++;
                PlayerPrefs.SetInt("bombCount", bombCount);
                bombCountText.text = bombCount.ToString();

                Time.timeScale = 1;
            }
            AdsManager.Instance.SetEvent("Watched Video");
        }
        once = false;
        AdsManager.Instance.OnRewardedVideoCallBack -= OnRewardedVideoCallBackBomb;
    }

    public void TurnSoundOn()
    {
        print("on");
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            bgMusic.Play();
        }
    }

    public void TurnSoundOff()
    {
        print("stop");
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            bgMusic.Stop();
        }
    }
}
