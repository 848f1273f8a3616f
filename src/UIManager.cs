/*
 * Shows the pause, win and lose panels in response to the OnOpenMenu and OnEndGame events,
 * subscribing while enabled, and writes a time value into a text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{

    private static UIManager instance;
    public static UIManager Instance
    {
        get
        {
            // Lazily finds a UIManager in the scene; if none exists, it adds one on a new object
            // whose serialized panels and text are unassigned.
            if (instance == null)
            {
                instance = FindObjectOfType<UIManager>();
                if (instance == null)
                {
                    instance = new GameObject("UIManager").AddComponent<UIManager>();
                }
            }
            return instance;
        }
    }
    [SerializeField] private GameObject m_pausePanel;
    [SerializeField] private GameObject m_losePanel;
    [SerializeField] private GameObject m_winPanel;

    [SerializeField] private Text m_timeText;

    private void OnEnable()
    {
        EventManager.SubscribeTo<bool>(EventID.OnOpenMenu, OpenClosePausePanel);
        EventManager.SubscribeTo<bool>(EventID.OnEndGame, EndGameActivate);
    }
    private void OnDisable()
    {
        EventManager.UnsubscribeFrom<bool>(EventID.OnOpenMenu, OpenClosePausePanel);
        EventManager.UnsubscribeFrom<bool>(EventID.OnEndGame, EndGameActivate);
    }

    public void OpenClosePausePanel(bool inValue)
    {
        m_pausePanel.SetActive(inValue);
    }
    public void EndGameActivate(bool isWinned)
    {
        // A win shows the win panel and anything else shows the lose panel; neither call hides the
        // other panel.
        if (isWinned)
        {
            m_winPanel.SetActive(true);
            return;
        }
        else
        {
            m_losePanel.SetActive(true);
            return;
        }
    }

    public void RefreshText(float inValue)
    {
        // Uses the float's default string form, so 12.5 shows as 12.5.
        m_timeText.text = inValue.ToString();
    }
}
