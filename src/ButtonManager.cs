/*
 * Menu handlers that play the confirm sound and then quit, start the fade, toggle a panel or
 * resume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonManager : MonoBehaviour
{
    public MenuFade fade;
    public void QuitGame()
    {
        Debug.Log("application quit");
        SoundManager.Instance.UIPlaySound(SoundManager.Instance.MenuConfirm);

        Application.Quit();
    }

    public void PlayGame()
    {
        SoundManager.Instance.UIPlaySound(SoundManager.Instance.MenuConfirm);

        Debug.Log("Go");
        // Starting play only raises the fade's go flag; MenuFade carries on from there.
        fade.go = true;

    }

    /// <summary>
    /// Each call flips the given object between shown and hidden, so one button both opens and
    /// closes it.
    /// </summary>
    public void Credits(GameObject inValue)
    {
        if(inValue.activeInHierarchy)
        {
            inValue.SetActive(false);
        }
        else
            inValue.SetActive(true);
        SoundManager.Instance.UIPlaySound(SoundManager.Instance.MenuConfirm);

        Debug.Log("open credit");
    }

    public void Resume()
    {
        SoundManager.Instance.UIPlaySound(SoundManager.Instance.MenuConfirm);

        Debug.Log("resume");


    }
}
