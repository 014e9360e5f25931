/*
 * Removes its object after a delay: the first call of Start or StartDestroy launches one timer
 * coroutine, and the working flag keeps a second one from starting while the first runs.
 */
using UnityEngine;
using System.Collections;

//класс самоуничтожения 

public class Destroy : MonoBehaviour
{

    public float time;
    public bool notActive;
    private bool working;

    // Use this for initialization
    void Start()
    {
        if (!this.working)
        {
            StartCoroutine(destroy());
        }
        working = true;
    }

    public void StartDestroy()
    {
        if (!this.working)
        {
            StartCoroutine(destroy());
        }
        working = true;
    }


    IEnumerator destroy() 
    {
        yield return new WaitForSeconds(time);
        // notActive hides the object instead of destroying it, so the object can be shown and used
        // again.
        if (!notActive)
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
        working = false;
    }
}
