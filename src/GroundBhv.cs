/*
 * Pins a falling needle in place when it enters this ground trigger and plays the ground-hit
 * sound.
 */
using UnityEngine;

public class GroundBhv : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // se l'Ago tocca il collider del terreno
        if (collision.transform.tag == "Needle")
        {
            NeedleBehaviour needBhv = collision.transform.gameObject.GetComponent<NeedleBehaviour>();

            // Only a downward-moving needle sticks, so one thrown upward through the ground passes
            // through. The collider stops being a trigger and the position is frozen, so it rests
            // on the surface.
            if (needBhv.Rb.velocity.y < 0)
            {
                needBhv.m_Collider.isTrigger = false;
                needBhv.Rb.constraints = RigidbodyConstraints2D.FreezePosition;
                needBhv.onFly = false;
                SoundManager.Instance.NeedlePlaySound(SoundManager.Instance.HittedGround);



            }
        }




    }

}
