/*
 * Lets a child trigger of the Player catch needles, calling OnPickUp and PickUpNeedle without the
 * CanPickUp check that the player's own trigger makes.
 */
using UnityEngine;

public class PickUp : MonoBehaviour
{
    Player m_Player;

    private void Awake()
    {
        m_Player = GetComponentInParent<Player>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "Needle")
        {
            NeedleBehaviour bhv = collision.transform.gameObject.GetComponent<NeedleBehaviour>();
            bhv.OnPickUp();
            m_Player.PickUpNeedle(bhv);
        }
    }
}
