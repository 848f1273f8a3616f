/*
 * Once go is set, fades the image from clear to black over one second, then plays the menu confirm
 * sound and loads the next scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuFade : MonoBehaviour
{
    public Image image;
    [HideInInspector]
    public bool go;

    private float currentT;

    private void Update()
    {
        if (go)
        {
            currentT += Time.deltaTime;
            float lerpTime = 1f;
            // At 0.5 seconds t is 0.5, which gives half-transparent black; Lerp clamps t above 1.
            float t = currentT / lerpTime;
            image.color = Color.Lerp(Color.clear, Color.black, t);

            if (currentT >= lerpTime)
            {
                SoundManager.Instance.UIPlaySound(SoundManager.Instance.MenuConfirm);
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
        }
    }
}
