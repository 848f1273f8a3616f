/*
 * Tracks the two groups of nodes around a breach and swaps which group is live each time a node is
 * hit. It ends the level once every node is recorded as hit. A struck Node calls
 * SwitchListOfNodes, then AddNode, then CheckAllNodesHitted. The last of these hands the win to
 * GameManager by clearing DecreaseTime before it asks for EndGame. Update then fades the breach
 * sprites out one after another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Breach : MonoBehaviour
{
    #region CheckingVariable 
    public List<Node> BotNodes = new List<Node>();
    public List<Node> TopNodes = new List<Node>();
    /// <summary>
    /// Each hit node is stored once. Its count is compared with the combined size of TopNodes and
    /// BotNodes, so RemoveFromList lowers the number needed to finish.
    /// </summary>
    private List<Node> HittedNodes = new List<Node>();

    public bool CanBeClose = false;
    private float timer = 0f;
    [SerializeField]
    private float damageDelay;

    private bool InFade = true;
    public SpriteRenderer[] breachSprites;
    public float lerpTime;
    private float currLerpTime;
    private int m_index;

    public Text NText;
    public Image nImage;
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        //parte il nodo in basso
        foreach (Node node in BotNodes)
        {
            node.ChangeActiveSprite(true);
        }

        //parte il nodo in alto
        foreach (Node node in TopNodes)
        {
            node.ChangeActiveSprite(true);

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing M takes the same end path as CheckAllNodesHitted, with the same flag order.
        if(Input.GetKeyDown(KeyCode.M)) 
        {
            CanBeClose = true;
            GameManager.Instance.DecreaseTime = false;
            GameManager.Instance.ChangeState(GameState.EndGame);
        }
        // Each sprite goes from white to clear over lerpTime seconds, and Color.Lerp clamps perc
        // at 1. The next sprite starts 0.2 s after the full fade: with lerpTime 1, sprite 0 is
        // clear at 1 s and sprite 1 begins at 1.2 s.
        if (CanBeClose && InFade)
        {
            currLerpTime += Time.deltaTime;
            float perc = currLerpTime / lerpTime;

            breachSprites[m_index].color = Color.Lerp(Color.white, Color.clear, perc);

            if (currLerpTime >= lerpTime + 0.2f)
            {
                currLerpTime = 0f;

                m_index += 1;
                // Stops once the last sprite in breachSprites has faded.
                if (m_index == breachSprites.Length)
                {
                    Debug.Log("Stop");
                    // Clearing InFade keeps Update from reading breachSprites at the out-of-range
                    // index just reached.
                    InFade = false;

                }
            }
        }
    }
    public void RemoveFromList(Node _node)
    {
        // A node in neither list falls to BotNodes.Remove, which leaves the list unchanged.
        if (TopNodes.Contains(_node))
        {
            TopNodes.Remove(_node);
        }
        else
        BotNodes.Remove(_node);
    }

    /// <summary>
    /// Hit nodes are counted across both lists, so the label shows how many are still unhit. With 3
    /// top and 2 bottom nodes and 2 of them hit, it reads ": 3". The image turns red when TopNodes
    /// become active and blue otherwise.
    /// </summary>
    public void SwitchListOfNodes(List<Node> inListToDeactivate, List<Node> inListToActivate)
    {
        //per ogni nodo nella lista da deatt, chiamata di metodo per cambio sprite, counter per nodi colpiti 
        int indexCheckingHitted = 0;
        foreach (Node node in inListToDeactivate)
        {
            node.ChangeActiveSprite(false);
            if (node.hitted)
            {
                indexCheckingHitted++;
                
            }
        }
        foreach (Node node in inListToActivate)
        {
            node.ChangeActiveSprite(true);
            if(node.hitted)
            {
                indexCheckingHitted++;
            }
        }
        NText.text = $": {inListToActivate.Count + inListToDeactivate.Count - indexCheckingHitted}";
        nImage.color = inListToActivate == TopNodes ? Color.red : Color.blue;
    }
    /// <summary>
    /// Duplicates are rejected here, so repeated hits on one node can't reach the total early.
    /// </summary>
    public void AddNode(Node inNode)
    {
        if(!HittedNodes.Contains(inNode))
        {
            HittedNodes.Add(inNode);
        }
    }
    public void CheckAllNodesHitted()
    {
        // This compares counts, not identities, so it relies on AddNode's duplicate check and on
        // the lists holding every node.
        if(HittedNodes.Count == TopNodes.Count + BotNodes.Count)
        {
            CanBeClose = true;
            
            GameManager.Instance.DecreaseTime = false;
            GameManager.Instance.ChangeState(GameState.EndGame);

        }
    }
    private bool Timer(float destinationTime)
    {
        timer += Time.deltaTime;

        if (timer >= destinationTime)
        {
            timer = 0;
            return true;
        }
        else
            return false;
    }
}
