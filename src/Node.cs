/*
 * A breach node that registers a needle hit once: it disables itself, marks itself hit and flips
 * which side of the breach is live. It then records the hit and asks the breach to check for a
 * win. ChangeActiveSprite shows or hides it as its side is switched on or off, and hit nodes
 * always keep the active sprite with no collider.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    private Breach m_myBreach;
    private Collider2D m_collider;
    [HideInInspector]
    public SpriteRenderer m_Renderer;

    public Sprite ActiveSprite;
    public Sprite InActiveSprite;
    public Color LinkedColor;

    private Animator anim;

    public bool hitted = false;

    void Awake()
    {
        // Links to the Breach found in the scene when the node wakes; every NodeHit call goes
        // through this reference.
        m_myBreach = FindObjectOfType<Breach>();
        m_collider = GetComponent<Collider2D>();
        m_Renderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }
    private void Start()
    {
        m_Renderer.sprite = ActiveSprite;
    }

    public void NodeHit()
    {
        m_collider.enabled = false;
        anim.SetBool("Bump", false);
        // hitted is set before SwitchListOfNodes so this node is already counted as hit in the
        // remaining-node label.
        hitted = true;
        // Hitting a bottom node makes the top nodes live, and the reverse.
        if (m_myBreach.BotNodes.Contains(this))
        {
            m_myBreach.SwitchListOfNodes(m_myBreach.BotNodes, m_myBreach.TopNodes);
        }
        else if (m_myBreach.TopNodes.Contains(this))
        {
            m_myBreach.SwitchListOfNodes(m_myBreach.TopNodes, m_myBreach.BotNodes);

        }
        m_Renderer.color = LinkedColor;
        m_myBreach.AddNode(this);
        m_myBreach.CheckAllNodesHitted();
        SoundManager.Instance.NeedlePlaySound(SoundManager.Instance.HittedNode);
    }
    public void ChangeActiveSprite(bool _IsOn)
    {
        if(_IsOn)
        {
          
           
            m_Renderer.sprite = ActiveSprite;
            // Hit nodes never get their collider back, so reactivating their side can't trigger
            // them twice.
            if(!hitted)
            {
                m_collider.enabled = true;
                anim.SetBool("Bump", true);
            }
                
            
        }
        else
        {
            if (!hitted)
            {
                m_Renderer.sprite = InActiveSprite;
                anim.SetBool("Bump", false);
                m_collider.enabled = false;
            }
            else
            {
                m_Renderer.sprite = ActiveSprite;
                anim.SetBool("Bump", false);
            }

        }
    }
}
