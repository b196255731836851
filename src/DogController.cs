using UnityEngine;

public class DogController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    public void DogSpriteOrderChange(int order)
    {
        // Higher sortingOrder draws the dog above sprites in its sorting layer.
        GetComponent<SpriteRenderer>().sortingOrder = order;
    }
    public void DogSoundStart()
    {
        print("playing");
    }
    public void DogSoundStop()
    {
    }
}
