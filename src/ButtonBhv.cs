/*
 * Lets a named input button play the confirm sound and fire the sibling Button's onClick, as if it
 * had been clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBhv : MonoBehaviour
{
    [SerializeField]
    private string inputButton = "";
    private Button myButton;

    void Awake()
    {
        // The Button is fetched once in Awake, so Update needs it on the same GameObject.
        myButton = gameObject.GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown(inputButton))
        {
            SoundManager.Instance.UIPlaySound(SoundManager.Instance.MenuConfirm);

            myButton.onClick.Invoke();
        }
    }
}
