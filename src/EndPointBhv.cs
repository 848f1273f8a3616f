/*
 * Rope end point that latches onto the first Node-tagged trigger it meets. It turns off its own
 * collider so later overlaps are ignored and snaps onto the node's position. It then reports the
 * hit to the node and, when one is assigned, to the needle.
 */
using UnityEngine;

public class EndPointBhv : MonoBehaviour
{
    private RopeBridge ropeParent;
    public NeedleBehaviour m_Needle;

    private EndPStatus Status;
    private Collider2D m_collider;

    [HideInInspector]
    public Rigidbody2D rb;


    void Awake()
    {
        #region GetComponent

        ropeParent = GetComponentInParent<RopeBridge>();
        m_collider = GetComponent<Collider2D>();
        // rb is public but hidden in the Inspector, so it is filled only here and can be read by
        // other scripts.
        rb = GetComponent<Rigidbody2D>();

        #endregion
    }

    // Start is called before the first frame update
    void Start()
    {
        Status = EndPStatus.Move;
    }

    // Update is called once per frame
    void Update()
    {
        #region UpdateState
        switch (Status)
        {
            default:
                break;
        }
        #endregion
    }

    /// <summary>
    /// Does the same snap as a trigger hit but calls neither NodeHit nor the needle.
    /// </summary>
    public void OnNodeEnter(Vector2 pos)
    {
        m_collider.enabled = false;
        transform.position = pos;
        Debug.Log("node touched");

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
       
       
        if (collision.gameObject.tag == "Node")
        {
            m_collider.enabled = false;
            transform.position = collision.transform.position;
            // NodeHit runs the breach's list swap and win check, so the end point is already
            // parked on the node when those run.
            collision.GetComponent<Node>().NodeHit();
            Debug.Log("node touched");
            
            m_Needle?.NodeTouched();

        }

    }




  

}
