/*
 * Re-checks the connected joystick names every few frames and picks PC, XBOX or PS4. It then
 * broadcasts the matching jump input name through OnChangeJumpString so listeners can switch
 * bindings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class InputManager : MonoBehaviour
{
    

   
    private ControllerDetected m_CurrentController;

    
    private string[] m_JoystickNames;


    private float m_TimerToIncreaseToDetectController = 0f;

    #region Input
    /// <summary>
    /// INPUT
    /// </summary>

    private string m_inputForJump;

    #endregion

    // Start is called before the first frame update
    void Start()
    {
        m_TimerToIncreaseToDetectController = 0f;
    }

    // Update is called once per frame
    void Update()
    {
            // Timer only returns true on the frame after the count passes 0.01 s. At about 16 ms a
            // frame, that is every second frame.
            if (Timer(0.01f)) 
            {
                ChangeButtonsInput();
            
            }

    }

    /// <summary>
    /// The first joystick whose name is 19 characters long gives PS4, and 33 gives XBOX. Empty or
    /// other-length names are skipped, and with no match the result is PC.
    /// </summary>
    private ControllerDetected DetectControllerType()
    {
        m_JoystickNames = Input.GetJoystickNames();
        for (int i = 0; i < m_JoystickNames.Length; i++)
        {
            if (m_JoystickNames[i].Length == 19)  //n carattere di un powA4 e di un XBOX
            {
                return ControllerDetected.PS4;
            }
            else if(m_JoystickNames[i].Length == 33)
            {
                return ControllerDetected.XBOX;
            }
        }
        
        return ControllerDetected.PC;
    }

    private void ChangeButtonsInput(ControllerDetected typeOfButton = ControllerDetected.PC)
    {
        // The argument is replaced by the detected type, so the value a caller passes has no
        // effect.
        typeOfButton = DetectControllerType();

        switch (typeOfButton)
        {
            case ControllerDetected.PC:
                m_inputForJump = "PC_JUMP";
                break;
            case ControllerDetected.XBOX:
                m_inputForJump = "XBOX_JUMP";
                break;
            case ControllerDetected.PS4:
                m_inputForJump = "PS4_JUMP";
                break;
            default:
                break;

        }

        //chiamare evento per resettare l'input in ogni script

        EventManager.TriggerEvent(EventID.OnChangeJumpString, m_inputForJump);
    }

    

    /// <summary>
    /// The count grows while it is at or below the target; the first call past it resets to 0 and
    /// reports true.
    /// </summary>
    private bool Timer(float destinationTime)
    {
        if (m_TimerToIncreaseToDetectController <= destinationTime)
        {
            m_TimerToIncreaseToDetectController += Time.deltaTime;
            return false;
        }
        else
        {
            m_TimerToIncreaseToDetectController = 0;
            return true;
        }
    }
}
