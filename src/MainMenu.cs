/*
 * Main menu controller: it plays background music according to the saved sound setting, shows the
 * bomb count, and routes button taps to the mode panel, the quit dialog, popups, purchases and
 * rewarded videos. Each button plays the click sound taken from the ModeSelection object when the
 * sound key is 1, which is the default. The purchase and video handlers are subscribed to
 * AdsManager events just before each request, and each one unsubscribes itself on the first
 * callback.
 */
using UnityEngine;
using AssemblyCSharp;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour
{
    public GameObject SettingsPopup;
    public GameObject soundBanSign, QuitItems;
    public AudioSource bgMusic;
    private AudioSource btnClick;
    public GameObject modeSelection, menuItems;
    /// <summary>
    /// Loaded from the bombCount key in Start and kept in step with that key and with bombText.
    /// </summary>
    private int bombCount;

    public Text bombText;

    void Start()
    {
        Time.timeScale = 1;
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowBanner();
        }

        bombCount = PlayerPrefs.GetInt("bombCount");
        bombText.text = bombCount.ToString();

        // Needs an active ModeSelection in the scene at Start; its AudioSource serves as the click
        // sound.
        btnClick = FindObjectOfType<ModeSelection>().GetComponent<AudioSource>();   
        bgMusic = GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            bgMusic.Play();
        else
            soundBanSign.SetActive(true);
    }

    public void Play()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }
        menuItems.SetActive(false);
        modeSelection.SetActive(true);

    }
    void Update()
    {
        // On Android the back button also reports as Escape.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            QuitItems.SetActive(true);
        }
    }
    public void confirmQuit()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }
        Application.Quit();
    }
    public void closeQuitDialog()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }

        QuitItems.SetActive(false);
    }

    public void TurnSoundOff()
    {
        // Disabling the main camera's AudioListener silences all audio, not just the music. No
        // click plays, because sound is being turned off.
        Camera.main.GetComponent<AudioListener>().enabled = false;
        PlayerPrefs.SetInt("sound", 0);
        soundBanSign.SetActive(true);
        bgMusic.Stop();
    }
    public void TurnSoundOn()
    {
        // This check runs before the key is set to 1, so turning sound on from off plays no click.
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }
        Camera.main.GetComponent<AudioListener>().enabled = true;
        bgMusic.Play();
        PlayerPrefs.SetInt("sound", 1);
        soundBanSign.SetActive(false);
    }
    
   public void onClickLeaderBoard()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }
        if (LeaderBoardManager.Instance.isActiveAndEnabled)
            LeaderBoardManager.Instance.ShowLeaderboardUI();
    }
    public void OnPrivacyClicked()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }

        // The popup receives the link opener as a callback, so the link opens only if the popup
        // invokes it.
        MainMenuPopUp.instance.PrivcyPolicy(OpenPrivacyLink);
    }

    void OpenPrivacyLink()
    {
        Application.OpenURL("http://sample-studio.example/p/privacy-policy.html");
        print("OnPrivacyClicked");
    }
    public void OnRateUsClicked()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }

        MainMenuPopUp.instance.Rateus(OpenRateUsLink);
    }

    void OpenRateUsLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        print("OnRateClicked");
    }

    public void OnMoreGamesClicked()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }

        MainMenuPopUp.instance.MoreGames(OpenMoreGamesLink);
    }

    void OpenMoreGamesLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
        print("OnMoreClicked");
    }
    public void RemoveAds()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }

        AdsManager.Instance.SetEvent("RemoveAds clicked");
        // The handler is subscribed before the purchase so its result is caught. Each tap adds one
        // subscription, which the handler removes on the first result.
        AdsManager.Instance.OnItemPurchased += OnInappPurchased;
        AdsManager.Instance.PurchaseProduct("remove_ads");
    }

    void OnInappPurchased(bool success, string id)
    {
        // The ads key is set only on a successful remove_ads purchase; any other result just
        // unsubscribes.
        if (success && id == "remove_ads")
        {
            PlayerPrefs.SetInt("ads", 1);
        }
        AdsManager.Instance.OnItemPurchased -= OnInappPurchased;
    }

    public void OnSettingsClicked()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            btnClick.Play();
        }

        AdsManager.Instance.SetEvent("Settings clicked");
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnSettingsScreen();
        }
    }

    public void WatchVideoForBomb()
    {
        if (AdsManager.Instance && AdsManager.Instance.hasUnityAds_RewardedVideo())
        {
            AdsManager.Instance.OnRewardedVideoCallBack += OnRewardedVideoCallBackBomb;
            // Requests reward type Lives with value 20; the handler does not use the value.
            AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Lives, 20);

        }
        else
        {
        }
    }
    void OnRewardedVideoCallBackBomb(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
    {
        if (_result == RewardVideoResults.Finished)
        {
            // A finished video of type Lives grants exactly one bomb, which is saved and shown at
            // once. Any other result grants nothing but still unsubscribes.
            if (_rewardType == RewardType.Lives)
            {
                bombCount = bombCount + 1;
                PlayerPrefs.SetInt("bombCount", bombCount);
                bombText.text = bombCount.ToString();
            }
            AdsManager.Instance.SetEvent("Watched Video for Bomb");
        }
        AdsManager.Instance.OnRewardedVideoCallBack -= OnRewardedVideoCallBackBomb;
    }


}
