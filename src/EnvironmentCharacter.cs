/*
 * Activates one of the first two character objects, choosing randomly only when a saved flag named
 * after the second equals 1.
 */
using UnityEngine;

public class EnvironmentCharacter : MonoBehaviour
{
    public GameObject[] characters;
    [HideInInspector]
    public int charNum = 0; 
    public void ActivePlayer()
    {
        if (PlayerPrefs.GetInt(characters[1].name, 0) == 1)
        {
            // Integer Random.Range excludes the upper bound, so this yields 0 or 1.
            charNum = UnityEngine.Random.Range(0, 2);
            characters[charNum].SetActive(true);
        }
        else
        {
            characters[0].SetActive(true);
            charNum = 0;
        }
    }
}
