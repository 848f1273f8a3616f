/*
 * Drives a level through Start, Running, Pause and EndGame, polled each frame by StateSystem.
 * Start runs a five-second countdown, then shows the player. Running counts LevelTime down and
 * handles pause. EndGame ends either as a loss, when time runs out with DecreaseTime still true,
 * or as a win, when Breach cleared DecreaseTime before asking for EndGame. In a win the camera
 * swings to the breach, and OnEndGame(true) is raised seven seconds later. DecreaseTime thus
 * doubles as the switch telling the two endings apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using Cinemachine;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public GameState m_currentGameState;

    [SerializeField]
    private GameObject m_player; //reference del player
    public Player PlayerRef; //reference del player


    /// <summary>
    /// Countdown seconds left; GameManagerStart resets it to 5 whenever the state is set to Start.
    /// </summary>
    private float m_currentTimer = 5f; //timer attuale  (partendo dal Preparation)
    /// <summary>
    /// Seconds left in play, reduced only in Running while DecreaseTime is true.
    /// </summary>
    public float LevelTime = 1f; //timer della durata del livello 

    private float m_timer = 0; //timer per raggiungere la destinazione generalizzata 
    //per mettere un tempo di attesa dai piedi che toccano per terra ,allo switch del colore, dall'ultimo nodo toccato all'endgame

    private int m_IndexCurrentScene; //scena attuale

    /// <summary>
    /// True while the level clock runs. Breach sets it false to signal a win, and EndGame sets it
    /// back to true after the win event.
    /// </summary>
    public bool DecreaseTime = false;

    public Image fade;
    private float currentT = 0;
    //Parte del counter per inizio partita
    public TextMeshPro counter;
    /// <summary>
    /// Makes the countdown sound play once per scene load.
    /// </summary>
    private bool soundCheck = true;

    //Cinemachine
    public CinemachineVirtualCamera cam;
    public Transform BreachToLook;


    #region Properties
    //properties per gestire lo stato di gioco
    //usare Pascal Case
    public static GameManager Instance //viene chiamato utilizzando GameManager.Instance
    {
        // The first access searches the scene and caches the result; later accesses reuse it until
        // the cached object is destroyed.
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }

    public GameState CurrentGameState
    {
        get
        {
            return m_currentGameState;
        }
        // Only Start has a side effect on assignment; every other state is just stored.
        set
        {
            switch (value)
            {
                case GameState.Start:
                    GameManagerStart();
                    break;
                default:
                    break;
            }

            m_currentGameState = value; // set this to base

        }
    }


    #endregion


    void Awake()
    {
        m_IndexCurrentScene = SceneManager.GetActiveScene().buildIndex;

    }

    void Start()
    {
        counter.text = "";
        // The player stays hidden until CountDown finishes and InstantiateNewPlayer shows it.
        PlayerRef.gameObject.SetActive(false);
        CurrentGameState = GameState.Start;
        SoundManager.Instance.PlayBackgroundSound(SoundManager.Instance.BackgroundAudioClips);
    }

    // Update is called once per frame
    void Update()
    {
        // The overlay goes from black to clear over one second. Lerp clamps at 1, so alpha reaches
        // exactly 0 and the block stops running.
        if(fade.color.a != 0)
        {
            currentT += Time.deltaTime;
            float perc = currentT / 1;
            fade.color = Color.Lerp(Color.black, Color.clear, perc);
        }
        StateSystem();
    }
    public void StateSystem()
    {
        switch (CurrentGameState)
        {
            case GameState.Start:
                CountDown();
                break;
            case GameState.Running:
                if (Input.GetButtonDown("XBOX_Start") || Input.GetKeyDown(KeyCode.Escape))
                {
                    Debug.Log("ciao");
                    GamePause(true);
                }
                // (int) truncates for the label, so 12.9 seconds shows as 12.
                if (DecreaseTime)
                {
                    LevelTime -= Time.deltaTime;
                    UIManager.Instance.RefreshText((int)LevelTime);
                    if (LevelTime <= 0)
                    {
                        ChangeState(GameState.EndGame);
                    }
                        
                }
                else
                    ChangeState(GameState.EndGame);  

                break;
            case GameState.Pause:
                // Resuming listens only for Escape, while pausing also accepts XBOX_Start.
                if (Input.GetKeyDown(KeyCode.Escape))
                    GamePause(false);
                break;
            case GameState.EndGame:
                //changestate in spostamento da parte del breach
                if(!DecreaseTime)
                {
                    // Timer(7) counts scaled time, so the seven-second wait before the win event
                    // holds still while timeScale is 0.
                    if(Timer(7))
                    {
                        EventManager.TriggerEvent(EventID.OnEndGame, true);
                        // The win is raised once; EndGame then waits for nothing more.
                        DecreaseTime = true;
                    }

                }
               
                break;
            default:
                break;
        }

    }
    public void ChangeState(GameState state)
    {
        switch (state)
        {
            case GameState.EndGame:
                // With the clock still running this is a loss, reported as OnEndGame(false).
                // Otherwise the camera follows the breach and zooms out to orthographic size 20.
                if(DecreaseTime)
                {
                    EventManager.TriggerEvent(EventID.OnEndGame, false);

                }
                else
                {
                    cam.Follow = BreachToLook;
                    cam.m_Lens.OrthographicSize = 20;
                }
                break;
            default:
                break;

        }
        CurrentGameState = state;
    }

    public void GameManagerStart()
    {
        m_currentTimer = 5;
        DecreaseTime = true;
    }

    /// <summary>
    /// Listeners get the pause flag before time scale changes. timeScale 0 freezes deltaTime-driven
    /// timers while the menu is open.
    /// </summary>
    public void GamePause(bool inValue)
    {

        EventManager.TriggerEvent(EventID.OnOpenMenu, inValue);
        if (inValue)
        {
            CurrentGameState = GameState.Pause;
            Time.timeScale = 0;

        }
        else
        {
            CurrentGameState = GameState.Running;
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// timeScale is global and survives scene loads, so each load and quit path puts it back to 1
    /// in case the game is paused.
    /// </summary>
    public void ResetScene()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// The index was read in Awake. After the last scene in the build, it wraps to scene 0.
    /// </summary>
    public void ChangeToNextScene()
    {
        Time.timeScale = 1;
        if (m_IndexCurrentScene < SceneManager.sceneCountInBuildSettings - 1)
        {

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
            SceneManager.LoadScene(0);
    }


    public void CloseGame()
    {
        Time.timeScale = 1;
        Application.Quit();
    }


    public void LoadMainMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// The timer starts at 5, and the digits appear only from 3.5. RoundToInt then shows 3 until
    /// 2.5, then 2, then 1, and "GO!" below 0.5. At 0 or below, the player is shown and play
    /// begins.
    /// </summary>
    public void CountDown()
    {
        m_currentTimer -= Time.deltaTime;

        if (m_currentTimer <= 3.5f)         // il conto alla rovescia parte da 3.5
        {
            counter.text = "" + ((Mathf.RoundToInt(m_currentTimer)));

            if(soundCheck )
            {
                SoundManager.Instance.UIPlaySound(SoundManager.Instance.countdown);
                soundCheck = false;
            }

            if (m_currentTimer < 0.5)
            {
                counter.text = "GO!";
            }
        }
        if (m_currentTimer <= 0f)       // 0 = PlayTime ends
        {
           
            InstantiateNewPlayer();
            counter.text = "GO!";
            // The "GO!" text is cleared 1.5 s later without holding up the switch to Running.
            StartCoroutine(ResetCounter());

            // This assigns the property directly, since only Start has setter side effects.
            CurrentGameState = GameState.Running;
        }
    }

    public IEnumerator ResetCounter()
    {
        yield return new WaitForSeconds(1.5f);
        counter.text = "";
    }

    public void InstantiateNewPlayer()
    {
        PlayerRef.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns true once each time the accumulated time reaches the target, then starts again from
    /// zero.
    /// </summary>
    private bool Timer(float destinationTime)
    {
        m_timer += Time.deltaTime;

        if (m_timer >= destinationTime)
        {
            m_timer = 0;
            return true;
        }
        else
            return false;
    }



}
