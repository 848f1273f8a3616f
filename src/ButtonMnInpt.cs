using UnityEngine;

/// <summary>
/// Holds an input command name only; it has no behaviour.
/// </summary>
public class ButtonMnInpt : MonoBehaviour
{
    public string InpCommand;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
