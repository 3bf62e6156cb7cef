/*
 * Drives the player character. Update faces the sprite toward the mouse cursor and stores a
 * normalized move vector, which FixedUpdate turns into Rigidbody velocity. Update also handles the
 * dash, weapon swapping and the ultimate, and it is skipped entirely while the game controller
 * reports pause. Tagged collisions and triggers start a cutscene or load another scene.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rig;
    [SerializeField] private float speed;
    public Animator anim;
    private Vector2 mov;
    private Vector3 mousePosition;
    public GameObject dashParticle;
    public GameObject katana;
    public GameObject gun;
    public GameObject ultimate;
    public katanaDirection katanaDirection;
    public float dashDistance = 5f;      // distância do dash
    public float dashCooldown = 1f;      // tempo mínimo entre dashes
    public Collider2D col;
    public float hp;
    public SpriteRenderer render;
    private bool isFlashing = false;
    private float flashTimer = 0f;
    public float flashDuration = 0.2f;
    private bool ivul = false;
    public float ultCooldown;
    /// <summary>
    /// This starts ten seconds in the past, so the ultimate is usable right away whenever
    /// ultCooldown is ten seconds or less.
    /// </summary>
    private float lastUlt = -10f;
    public float ultDuration;
    private float lastDashTime = -10f;   // último dash usado
    /// <summary>
    /// Defaults to right, so a dash before any movement still has a direction.
    /// </summary>
    private Vector2 lastMoveDirection = Vector2.right; // direção do último movimento
    public GameController gameController;
    public float ultcoll;
    public cutscene cutscene;
    void Update()
    {
        if (gameController.isPause)
            return;
        PlayerRotate();
        // Dash runs before MovimentDirection, so the dash follows the direction recorded in the
        // previous frame.
        if (Time.time - lastDashTime > dashCooldown && Input.GetButtonDown("Jump"))
        {
            Dash();
        }
        MovimentDirection();
        gunMode();
    }

    private void gunMode()
    {
        // Seconds left until the ultimate is ready, and negative once it is. For example,
        // ultCooldown 10 and lastUlt 20 give 7 at time 23.
        ultcoll = ultCooldown - (Time.time - lastUlt);
        if (Input.GetKeyDown("r") && Time.time - lastUlt >= ultCooldown)
        {
            gameController.incooldown5.SetActive(true);
            lastUlt = Time.time;
            ultimate.SetActive(true);
            katana.SetActive(false);
            gun.SetActive(false);
        }
        else if (Input.GetKeyUp("r") || (Time.time - lastUlt) >= ultDuration) ultimate.SetActive(false);

        if (Input.GetKeyDown("q"))
        {
            // After an ultimate both weapons are off, so this else branch brings back the katana.
            if (katana.activeSelf == true)
            {
                katana.SetActive(false);
                gun.SetActive(true);
                ultimate.SetActive(false);
            }
            else
            {
                gun.SetActive(false);
                katana.SetActive(true);
                ultimate.SetActive(false);
            }
        }
    }

    private void FixedUpdate()
    {
        // mov is normalized, so diagonal speed equals straight speed.
        rig.velocity = new Vector2(mov.x * speed, mov.y * speed);
    }

    // Virada
    private void PlayerRotate()
    {
        mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Turning 180 degrees on Y mirrors the sprite toward the side the cursor is on.
        if (mousePosition.x > transform.position.x)
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            transform.eulerAngles = new Vector3(0, 180, 0);
        }

        float x = Input.GetAxisRaw("Horizontal");
        float y = Input.GetAxisRaw("Vertical");

        mov = new Vector2(x, y).normalized;

        // Any nonzero input axis turns the run animation on; only zero input on both axes turns it
        // off.
        if (mov.x > 0)
        {
            anim.SetBool("run", true);
        }
        if (mov.x < 0)
        {
            anim.SetBool("run", true);
        }
        if (mov.y != 0)
        {
            anim.SetBool("run", true);
        }
        if (mov.x == 0 && mov.y == 0)
        {
            anim.SetBool("run", false);
        }
    }

    private void MovimentDirection()
    {
        // Kept while no key is held, so a dash from standing goes along the last move.
        if (mov.x != 0 || mov.y != 0)
        {
            lastMoveDirection = mov.normalized;
        }
    }
    private void Dash()
    {
        // cria partícula no inicpio do dash
        Destroy(Instantiate(dashParticle, transform.position, quaternion.identity), 0.5f);

        lastDashTime = Time.time;

        // move o player instantaneamente
        transform.position += (Vector3)lastMoveDirection * dashDistance;

        // partícula no destino do dash
        Destroy(Instantiate(dashParticle, transform.position, quaternion.identity), 0.5f);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "barrer 1")
        {
            Debug.Log("colidiu");

            // Opens the cutscene canvas. Destroying the barrier afterwards means this collision
            // can happen only once.
            cutscene.canva.SetActive(true);
            cutscene.blabla = true;

            Destroy(collision.gameObject);

            anim.SetBool("run", false);
        }

        if (collision.gameObject.tag == "barrer 2")
        {
            cutscene.blabla = true;
            anim.SetBool("run", false);
            // Touching the second barrier flags the cutscene and loads the lvl_1 scene.
            SceneManager.LoadScene("lvl_1");
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "portal")
        {
            // A portal trigger sends the player to the Boss_fight scene.
            SceneManager.LoadScene("Boss_fight");
        }
    }
}
