using UnityEngine;
using TMPro;

/// <summary>
/// Holds a TextMeshPro reference only; it has no behaviour.
/// </summary>
public class Counter : MonoBehaviour
{
    public TextMeshPro asd;
    // Start is called before the first frame update
    void Start()
    {

    }

        // Update is called once per frame
        void Update()
    {
        
    }
}
