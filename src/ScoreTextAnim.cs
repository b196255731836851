using UnityEngine;
using UnityEngine.UI;

public class ScoreTextAnim : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
       
    }

    /// <summary>
    /// Shows or hides the whole label object, including its children.
    /// </summary>
    public void SetActive(bool flag)
    {
        gameObject.SetActive(flag);
    }
}
