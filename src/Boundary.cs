/*
 * A trigger zone that, each physics step a tagged object overlaps it, either steers a duck or
 * destroys a marker object. For "duck" and "red duck" tags it sets a fixed velocity and animator
 * Blend value chosen by the first true side flag. For "destroy" tags on a zone with destroy set,
 * and with the "mode" preference at 0, it finds a child of the current environment, moves it to
 * GameController.xPos and runs DogAndDuckAppear, which raises it to y -1.61 and then lowers it
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boundary : MonoBehaviour
{
    /// <summary>
    /// Set in OnTriggerStay2D just before DogAndDuckAppear starts; the coroutine reads it, so a
    /// later destroy can retarget a tween still running.
    /// </summary>
    GameObject dogAndDuck;
    public bool upper;
    public bool right;
    public bool left;
    public bool down;
    public bool destroy;
    int charNum;
    int env;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    private void OnTriggerStay2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "duck" || collision.gameObject.tag == "red duck")
        {
            // Flags are tested in the order upper, right, left, down, so only the first true one
            // applies. Because this runs on every stay step, the velocity is reapplied for as long
            // as the duck overlaps.
            if (upper)
            {
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3.5f);
                collision.gameObject.GetComponent<Animator>().SetFloat("Blend", 8);
            }

            else if (right)
            {
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-2.5f, 0);
                collision.gameObject.GetComponent<Animator>().SetFloat("Blend", 0);
            }

            else if (left)
            {
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(2.5f, 0);
                collision.gameObject.GetComponent<Animator>().SetFloat("Blend", 1);
            }
            else if(down)
            {
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 3.5f);
                collision.gameObject.GetComponent<Animator>().SetFloat("Blend", 7);
            }
        }

        if (collision.gameObject.tag == "destroy")
        {
            env = GameController.instance.randomEnv;
            // Without the destroy flag, a "destroy"-tagged object is left untouched here, though
            // env is still read.
            if (destroy)
            {
                Destroy(collision.gameObject);
                // Destroy is deferred to the end of the frame, so the same reference can still be
                // matched and removed from duckInstances.
                GameController.instance.duckInstances.Remove(collision.gameObject);
                if (PlayerPrefs.GetInt("mode", 0) == 0)
                {
                    charNum = GameController.instance.Environments[env].GetComponent<EnvironmentCharacter>().charNum;
                    // charNum picks the environment's child, and that child's second child (index
                    // 1) is the object that is moved and tweened.
                    dogAndDuck = GameController.instance.Environments[env].transform.GetChild(charNum).GetChild(1).gameObject;
                    dogAndDuck.transform.position = new Vector3(GameController.instance.xPos, dogAndDuck.transform.position.y, dogAndDuck.transform.position.z);
                    StartCoroutine(DogAndDuckAppear());
               }
            }     
        }

        if (collision.gameObject.tag == "red destroy")
        {
            Destroy(collision.gameObject);
        }

    }


    IEnumerator DogAndDuckAppear()
    {
        LeanTween.move(dogAndDuck, new Vector3(dogAndDuck.transform.position.x, -1.61f, dogAndDuck.transform.position.z), 0.5f).setEase(LeanTweenType.linear);

        // The 0.6 s wait outlasts the 0.5 s rise, so the lowering tween starts only after the
        // first has finished; environment 0 rests at -2.95, all others at -3.47.
        yield return new WaitForSeconds(0.6f);
        if (GameController.instance.randomEnv==0)
        {
         LeanTween.move(dogAndDuck, new Vector3(dogAndDuck.transform.position.x, -2.95f, dogAndDuck.transform.position.z), 0.5f).setEase(LeanTweenType.linear);
        }
        else
        {
         LeanTween.move(dogAndDuck, new Vector3(dogAndDuck.transform.position.x, -3.47f, dogAndDuck.transform.position.z), 0.5f).setEase(LeanTweenType.linear);
        }
      
    }
}
