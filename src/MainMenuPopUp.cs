using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AssemblyCSharp
{
    /// <summary>
    /// Asks before the menu leaves the game for a link: shows the popup with its message and keeps
    /// the action to run once the player confirms.
    /// </summary>
    public class MainMenuPopUp : MonoBehaviour
    {
        public static MainMenuPopUp instance;

        public GameObject popup;
        public Text message;

        UnityAction onConfirm;

        void Awake()
        {
            instance = this;
        }

        public void PrivcyPolicy(UnityAction action)
        {
            Show("Open our privacy policy?", action);
        }

        public void Rateus(UnityAction action)
        {
            Show("Enjoying the game? Rate us!", action);
        }

        public void MoreGames(UnityAction action)
        {
            Show("See more of our games?", action);
        }

        void Show(string text, UnityAction action)
        {
            message.text = text;
            onConfirm = action;
            popup.SetActive(true);
        }

        public void Confirm()
        {
            popup.SetActive(false);
            onConfirm();
        }

        public void Close()
        {
            popup.SetActive(false);
        }
    }
}
