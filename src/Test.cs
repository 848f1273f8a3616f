using UnityEngine;

/// <summary>
/// Moves the object along its own axes at 3 units per second with WASD; D wins over A and W over S.
/// </summary>
public class Test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.D))
        {
            this.transform.position += transform.right * Time.deltaTime * 3;
        }
        else if (Input.GetKey(KeyCode.A))
        {
            this.transform.position -= transform.right * Time.deltaTime * 3;
        }

        if (Input.GetKey(KeyCode.W))
        {
            this.transform.position += transform.up * Time.deltaTime * 3;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            this.transform.position -= transform.up * Time.deltaTime * 3;
        }
    }
}
