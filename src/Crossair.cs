using UnityEngine;

/// <summary>
/// Keeps the aim reticle on the player and places the target in the stick direction.
/// </summary>
public class Crossair : MonoBehaviour
{
    public GameObject Player;

    public GameObject target;


    public float lenght;
    // Start is called before the first frame update
    void Start()
    {
        target.SetActive(false);

    }

    // Update is called once per frame
    void Update()
    {
        //Rotazione
        if (GameManager.Instance.m_currentGameState != GameState.Running) return;

        if (Player == null)
        {
            // The player reference is picked up lazily, one frame after Running starts.
            Player = GameManager.Instance.PlayerRef.gameObject;
        }
        else
        {

            float joyX = Input.GetAxis("PS4_Aim_Horizontal");
            float joyY = Input.GetAxis("PS4_Aim_Vertical");

            // Mathf.Abs è il Valore assoluto [es. -7|-> | <-7|-> 7]
            if (Mathf.Abs(joyX) <= 0.1f && Mathf.Abs(joyY) <= 0.1f)
            {
                target.SetActive(false);

            }
            else
            {

                target.SetActive(true);

                // Trasforma le coords circolari del giystick in coords cartesiane
                // Normalized produce sempre un vettore di lunghezza 1
                Vector2 vec = new Vector2(joyX, joyY).normalized * lenght;
                // verrà impostata la posizione dell'oggetto target con le coordinate
                target.transform.localPosition = vec;

            }
        }

    }

    /// <summary>
    /// Follows in LateUpdate so it uses the player's position after this frame's movement.
    /// </summary>
    private void LateUpdate()
    {
        if (Player != null)
            gameObject.transform.position = Player.transform.position;
    }
}
