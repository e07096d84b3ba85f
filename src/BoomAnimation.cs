/*
 * Shows the object and plays the Animator state named "Boom" through MakeBoom, while SetDisable
 * deactivates the whole object again.
 */
using UnityEngine;


public class BoomAnimation : MonoBehaviour
{
    // -----------------------------------------------------------
    // Fields

    public Animator Anima;


    // -----------------------------------------------------------
    // Public

    public void MakeBoom()
    {
        gameObject.SetActive(true);
        Anima.Play("Boom");
    }

    public void SetDisable()
    {
        gameObject.SetActive(false);
    }
}
