/*
 * Drives the thrown needle and the rope trailing from it. Start takes a pooled RopeBridge whose
 * end is pinned to the needle, and FirstRope must run before Start so that this first rope begins
 * at the given anchor. Shoot launches the needle, and each Node it enters ends the current rope
 * there and starts a new one from that point.
 */
using UnityEngine;

public class NeedleBehaviour : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody2D Rb;
    RopeBridge m_rope;
    [HideInInspector]
    public Collider2D m_Collider;
    [HideInInspector]
    public bool onFly;
    public bool Linked;

    public float Force;
    Transform nextParent;
    private bool firstRope;
    float currentflyTime;

    private AudioSource m_needleAudioSource;
    public AudioSource NeedleAudioSource { get => m_needleAudioSource; set => m_needleAudioSource = value; }

    private void Awake()
    {
        Rb = GetComponent<Rigidbody2D>();
        m_Collider = GetComponent<Collider2D>();
        m_needleAudioSource = this.gameObject.GetComponent<AudioSource>();
    }
    private void Start()
    {
        m_rope = SetNewRope();
    }

    private void Update()
    {
        if (onFly)
        {
            currentflyTime += Time.deltaTime;
            // Atan2(x, y) measures the heading from the up axis, and negating it for the Z
            // rotation points the needle's up along its velocity, so a velocity of (1, 0) gives
            // -90 degrees.
            float angle = Mathf.Atan2(Rb.velocity.x, Rb.velocity.y) * Mathf.Rad2Deg;
            this.transform.rotation = Quaternion.Euler(0, 0, -angle);
        }
    }

    public RopeBridge SetNewRope()
    {
        // The pooled object comes back inactive and is activated at the end, which also marks it
        // as taken in the pool.
        RopeBridge newRope = PoolManager.instance.GetItem(PoolType.Rope).GetComponent<RopeBridge>();

        if (firstRope)
        {
            newRope.StartPoint.SetParent(nextParent);
            newRope.StartPoint.transform.localPosition = Vector3.zero;
        }
        else
        {
            newRope.StartPoint.position = this.transform.position;
        }

        newRope.EndPoint.transform.SetParent(this.transform);
        newRope.EndPoint.transform.localPosition = Vector2.zero;
        newRope.EndPoint.GetComponent<EndPointBhv>().m_Needle = this;
        newRope.gameObject.SetActive(true);
        return newRope;

    }
    public void NodeTouched()
    {
        if (firstRope == true)
        {
            firstRope = false;
            // The first rope becomes a free-hanging Rope from the node: the RopeBridge is
            // disabled, and the Rope gets the old end position and segment count before it runs.
            Rope hangingRope = m_rope.gameObject.AddComponent<Rope>();
            hangingRope.enabled = false;
            m_rope.EndPoint.transform.parent = null;
            RopeBridge newComRope = SetNewRope();
            newComRope.StartPoint.transform.position = m_rope.EndPoint.transform.position;
            m_rope.enabled = false;
            hangingRope.StartPos = m_rope.EndPoint.position;
            hangingRope.transform.position = hangingRope.StartPos;
            hangingRope.segmentLength = m_rope.segmentLength;
            hangingRope.enabled = true;
            m_rope = newComRope;
        }
        else
        {
            m_rope.EndPoint.transform.parent = null;
            RopeBridge newComRope = SetNewRope();
            newComRope.StartPoint.transform.position = m_rope.EndPoint.transform.position;

            // Later ropes shrink in place through Suture, while a new rope continues from the
            // node.
            m_rope.Suture();
            m_rope = newComRope;
        }

    }
    public void FirstRope(Transform _parent)
    {
        nextParent = _parent;
        firstRope = true;
    }

    public void Shoot(Vector2 dir)
    {
        this.transform.SetParent(null);
        onFly = true;
        m_rope.Shoot();
        Rb.simulated = true;
        Rb.AddForce(dir * Force, ForceMode2D.Impulse);
    }

    public void OnPickUp()
    {
        Rb.velocity = Vector2.zero;
        currentflyTime = 0;
        m_Collider.isTrigger = true;
        onFly = false;
        Linked = false;
    }

    public bool CanPickUp()
    {
        // A needle in flight is only catchable after one second, so the player's own trigger does
        // not take it back right after a throw.
        if (currentflyTime >= 1f || !onFly)
        {
            return true;
        }
        return false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "Node")
        {
            // Detaching the start from the anchor keeps the first rope from following the player
            // once it is fixed to a node.
            if (firstRope)
                m_rope.StartPoint.transform.parent = null;
            m_rope.EndPoint.GetComponent<EndPointBhv>().OnNodeEnter(collision.transform.position);
            collision.GetComponent<Node>().NodeHit();
            NodeTouched();
            m_Collider.isTrigger = false;
        }
    }
}
