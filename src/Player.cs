/*
 * Controls the player: horizontal movement with facing flips, a ground check, a jump held for
 * extra height, aiming and throwing the needle, and picking it back up. Start creates the needle
 * at SpawnPoint and gives it NeedleAnchor as its first rope's anchor. While the needle is held,
 * Update turns it toward the target, and Shoot hands it off and clears the reference until a
 * pickup restores it.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    private string jumpInputName = "Jump";
    private Rigidbody2D rb;
    public float playerSpeed;
    bool facingRight;
    private float moveX;

    public float jumpForce;
    bool m_isGrounded;
    public Transform feetPosition;
    float circleRadius;
    public LayerMask whatIsGround;
    public Collider2D BodyCollider;

    public float jumpTime;
    private float jumpTimeCounter;
    private bool isJumping;

    private Animator animator;

    public GameObject Pointer;
    private float timer;
    SpriteRenderer spriteRenderer;
    private float timeToChangeColor;
    private float timeToSinceChange;
    private bool SwapImage;

    public GameObject NeeldePrefab;
    NeedleBehaviour needle;

    public Transform target;
    public Transform SpawnPoint;
    public Transform NeedleAnchor;
    /// <summary>
    /// Plays the landing sound and animation only on a change from not grounded to grounded, since
    /// Jump sets this value every frame.
    /// </summary>
    public bool isGrounded 
    {
        get => m_isGrounded; 
        set 
        { 
            if(m_isGrounded == false)
            {
                if(value == true)
                {
                    SoundManager.Instance.PlayerPlaySound(SoundManager.Instance.PlayerFallAudioClip);
                    animator.SetTrigger("Landing");
                }
            }
            m_isGrounded = value; 
        } 
    }

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Lets an event swap the input button used for jumping.
    /// </summary>
    private void OnEnable()
    {
        EventManager.SubscribeTo<string>(EventID.OnChangeJumpString, ChangeJumpString);
    }
    private void OnDisable()
    {
        EventManager.UnsubscribeFrom<string>(EventID.OnChangeJumpString, ChangeJumpString);
    }

    void Start()
    {

        needle = Instantiate(NeeldePrefab, SpawnPoint).GetComponent<NeedleBehaviour>();
        needle.FirstRope(NeedleAnchor);
        needle.transform.SetParent(this.transform);
        // The feet check radius is the collider's half-width plus 5 percent, so a half-width of
        // 0.5 gives 0.525.
        circleRadius = BodyCollider.bounds.extents.x + BodyCollider.bounds.extents.x * 5 / 100;

        SoundManager.Instance.NeedleAudioSource = needle.NeedleAudioSource;
    }

    void Update()
    {
        PlayerMove(Input.GetAxis("Horizontal"));
        Jump();
        Shoot();
        // Uses the same up-axis heading as NeedleBehaviour, so the held needle points from
        // SpawnPoint toward the target.
        if(needle != null && target.position != this.transform.position)
        {
            Vector2 dir = target.position - SpawnPoint.position;
            float angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
            needle.transform.rotation = Quaternion.Euler(0, 0, -angle);
        }      
    }

    public void PlayerMove(float inValue)
    {
        moveX = inValue;
        // Zero input leaves the horizontal velocity unchanged.
        if (moveX != 0)
        {
            // facingRight toggles on each direction change: a negative input flips when it is
            // false, and a positive one flips when it is true.
            if (moveX < 0 && facingRight == false)
            {
                FlipPlayer();
            }
            else if (moveX > 0 && facingRight == true)
            {
                FlipPlayer();
            }
            rb.velocity = new Vector2(moveX * playerSpeed, rb.velocity.y);
            
            if (isGrounded)
            {
                PlayerAudioDelaySystem();
            }
        }
    }

    public void Jump()
    {
        isGrounded = Physics2D.OverlapCircle(feetPosition.transform.position, circleRadius, whatIsGround);
        if (isGrounded && Input.GetButtonDown(jumpInputName))
        {
            isJumping = true;
            jumpTimeCounter = jumpTime;
            rb.velocity = new Vector2(rb.velocity.x, jumpForce);
            animator.SetTrigger("Jump");
        }
        // Holding the button keeps the vertical speed at jumpForce for up to jumpTime seconds, so
        // a jumpTime of 0.3 sustains the rise for about 0.3 seconds. A counter of exactly zero
        // ends nothing until the button is released.
        if (isJumping == true && Input.GetButton(jumpInputName))
        {
            if(jumpTimeCounter > 0)
            {
                rb.velocity = new Vector2(rb.velocity.x, jumpForce);
                jumpTimeCounter -= Time.deltaTime;
            }
            else if(jumpTimeCounter < 0)
            {
                isJumping = false;
            }
        }
        if (Input.GetButtonUp(jumpInputName))
        {
            isJumping = false;
        }
    }

    void ChangeJumpString(string inString)
    {
        jumpInputName = inString;       
    }

    /// <summary>
    /// Deactivating also runs OnDisable, which drops the jump-string subscription.
    /// </summary>
    public void ActivePlayer(bool inBool)
    {
        this.gameObject.SetActive(inBool);
    }

    private void FlipPlayer()
    {
        facingRight = !facingRight;
        Vector2 scale = gameObject.transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }
    /// <summary>
    /// Returns true once per destinationTime seconds of accumulated calls, then restarts; time only
    /// counts on frames where it is called.
    /// </summary>
    private bool Timer(float destinationTime)
    {
        timer += Time.deltaTime;
        if (timer >= destinationTime)
        {
            timer = 0;
            return true;
        }
        else
            return false;
    }

    public void PickUpNeedle(NeedleBehaviour _needle)
    {
        needle = _needle;
        // Physics is switched off so the held needle follows SpawnPoint as its child.
        needle.Rb.simulated = false;
        needle.Rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        needle.transform.position = SpawnPoint.position;
        needle.transform.SetParent(SpawnPoint);
        SoundManager.Instance.PlayerPlaySound(SoundManager.Instance.RecoverNeedleAudioClip);
    }

    public void Shoot()
    {
        if (Input.GetButtonDown("XBOX_Shoot"))
        {
            // The direction comes from the target transform, which Crossair places from the aim axes.
            if (needle != null)
            {
                Vector2 dir = target.position - SpawnPoint.position;
                needle.Shoot(dir.normalized);
                // Clearing the reference allows no second throw and no aiming until a pickup.
                needle = null;
                SoundManager.Instance.PlayerPlaySound(SoundManager.Instance.ThrowingNeedleAudioClip);
            }
        }
    }

    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "Needle")
        {
            NeedleBehaviour bhv = collision.transform.gameObject.GetComponent<NeedleBehaviour>();
            // Unlike PickUp, this path respects CanPickUp.
            if(bhv.CanPickUp())
            {
                bhv.OnPickUp();
                PickUpNeedle(bhv);
            }
        }
    }

    //mmm walk songs
    public void PlayerAudioDelaySystem()
    {
        PlayAudioClipWithDelay(SoundManager.Instance.PlayerWalkAudioClip, SoundManager.Instance.DelayWalkSound);
    }
    bool TimerToWalkSound(float destinationTime)
    {
        // m_lastSoundShotted starts at 0, so the first step sound waits until Time.time reaches
        // the delay; with a delay of 0.4, a step at 1.0 blocks the next one until 1.4.
        return (Time.time >= m_lastSoundShotted + destinationTime);
    }
    float m_lastSoundShotted;

    private void PlayAudioClipWithDelay(CustomAudioClip clipToSound, float delay)
    {
        if (TimerToWalkSound(delay))
        {
            SoundManager.Instance.PlayerPlaySound(clipToSound);
            m_lastSoundShotted = Time.time;
        }
    }
}
