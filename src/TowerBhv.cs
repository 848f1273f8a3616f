/*
 * A needle entering this trigger turns solid and leaves flight, which ends its rotation and makes
 * it catchable, and a hit sound plays.
 */
using UnityEngine;

public class TowerBhv : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "Needle")
        {
            NeedleBehaviour bhv = collision.transform.gameObject.GetComponent<NeedleBehaviour>();
            bhv.m_Collider.isTrigger = false;
            bhv.onFly = false;

            SoundManager.Instance.NeedlePlaySound(SoundManager.Instance.HittedGround);
        }
    }
}
