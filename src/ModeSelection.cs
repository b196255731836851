/*
 * Mode selection panel: each button plays a click and then either switches panels (tutorial, main
 * menu, dialog) or stores the chosen mode in PlayerPrefs and loads the game scene.
 */
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ModeSelection : MonoBehaviour
{
    public GameObject tutorial,dialog,SurvivalBtn;
    public AudioSource bgMusic;
    public GameObject modeSelection, menuItems;
    // Start is called before the first frame update
    void Start()
    {
        if(AdsManager.Instance)
        {
            AdsManager.Instance.ShowBanner();
        }
    }
    public void OpenLevelsScreen()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            // FindObjectOfType returns the first active ModeSelection, and that object's
            // AudioSource gives the click.
            FindObjectOfType<ModeSelection>().GetComponent<AudioSource>().Play();
        }
        // Level play stores 0 and survival stores 1. Both load the same game scene, so this key is
        // the only thing that differs.
        PlayerPrefs.SetInt("mode", 0);
        AdsManager.Instance.SetEvent("Game started");
        SceneManager.LoadScene("game");
    }
    public void OpenTutorial()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            FindObjectOfType<ModeSelection>().GetComponent<AudioSource>().Play();
        }
        tutorial.SetActive(true);
        modeSelection.SetActive(false);
    }
    public void OpenSurvivalMode()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            FindObjectOfType<ModeSelection>().GetComponent<AudioSource>().Play();
        }
        PlayerPrefs.SetInt("mode", 1);
        AdsManager.Instance.SetEvent("Game started");
        SceneManager.LoadScene("game");
    }
    public void BackToMenu()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            FindObjectOfType<ModeSelection>().GetComponent<AudioSource>().Play();
        }
        // Hides both the mode and tutorial panels so only the menu items stay visible.
        modeSelection.SetActive(false);
        tutorial.SetActive(false);
        menuItems.SetActive(true);
    }
    public void  closeDialog()
    {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
        {
            FindObjectOfType<ModeSelection>().GetComponent<AudioSource>().Play();
        }

        dialog.SetActive(false);
    }
}
