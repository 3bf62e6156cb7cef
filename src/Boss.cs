/*
 * Drives a boss that turns toward the player and pushes along its own down axis, and starts one of
 * three attacks at random after each attacksColldown wait. The inAttack flag, set by the spin and
 * dash coroutines, makes Spin and FixedUpdate leave rotation and velocity alone, so those attacks
 * control the transform and rigidbody until they finish. Trigger hits from bullet, katana and
 * ultimate objects lower hp, flash the sprite red and copy hp to the slider; Update clears the
 * flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Boss : MonoBehaviour
{
    public Transform LHand;
    public Transform RHand;
    public Transform player;
    /// <summary>
    /// Spin and DashAttck both overwrite Direction and Angle, so each one recomputes them before
    /// use.
    /// </summary>
    private Vector3 Direction;
    private float Angle;
    private Rigidbody2D rig;
    public float speed;
    public float rotationSpeed;
    /// <summary>
    /// While true, Spin stops turning the boss and FixedUpdate stops setting its velocity.
    /// </summary>
    private bool inAttack;
    public float force;
    public Transform middlePoint;
    public Transform bossprite;
    private UnityEngine.Playables.PlayableDirector director;

    public float rotationDuration;

    public GameObject spinHitbox;
    public GameObject punchHitbox;
    public GameObject dashHitbox;
    public Transform rotationCenter;
    /// <summary>
    /// Attacks waits this long before each random pick and does not wait for the previous attack
    /// coroutine to end.
    /// </summary>
    public float attacksColldown = 3f;
    public float hp;
    public SpriteRenderer sr;
    /// <summary>
    /// Time.time of the last hit; Update turns the sprite white once cooldowncolor seconds have
    /// passed since then.
    /// </summary>
    private float colortime;
    private float cooldowncolor = 0.3f;

    public Slider slider;

    public bool sapoha;

    void Start()
    {
        rig = GetComponent<Rigidbody2D>();
        director = GetComponent<UnityEngine.Playables.PlayableDirector>();
        StartCoroutine(Attacks());
        // hp as set in the inspector becomes the slider maximum, so the bar starts full.
        SetHp(hp);

    }

    void Update()
    {
            Spin();

        // Clears the hit flash once cooldowncolor has passed since the last hit.
        if(Time.time - colortime >= cooldowncolor)
        {
            sr.color = Color.white;
        }
    }
    void FixedUpdate()
    {
       if(inAttack)
        {
            return;
        }

       // Spin's +90 offset makes -transform.up equal Direction. For a player straight to the
       // right, Angle is 0, rotation is 90, up is (-1,0), and the boss moves along (1,0) toward
       // the player.
       rig.velocity = -transform.up * speed;

    }
    void Spin()
    {
        if(inAttack)
        {
            return;
        }
        // Aims from bossprite rather than from this transform's own position.
        Direction = (player.position - bossprite.position).normalized;
        Angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(0, 0, Angle + 90f);

        // RotateTowards caps the turn at rotationSpeed degrees per second; at 90 and 60 fps the
        // boss turns at most 1.5 degrees per frame.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
        
    }

    IEnumerator DashAttck()
    {
        inAttack = true;
        // The dash aims from middlePoint and snaps the rotation at once instead of turning
        // gradually.
        Direction = (player.position - middlePoint.position).normalized;
        Angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, Angle + 90f);
        // The dash hitbox is live only for the 0.1 s before the impulse.
        dashHitbox.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        dashHitbox.SetActive(false);

        // After the snap, -transform.up points along Direction, so the impulse sends the boss at
        // the player.
        rig.AddForce(-transform.up * force, ForceMode2D.Impulse);
        // Hands move to a dash pose for the one-second dash and are restored below.
        LHand.localPosition = new Vector3(-0.06f, -0.03f, 0);
        RHand.localPosition = new Vector3(0.08f, -0.03f, 0);

        yield return new WaitForSeconds(1f);
        rig.AddForce(Direction * 0);

        LHand.localPosition = new Vector3(-0.15f, 0.1f, 0);
        RHand.localPosition = new Vector3(0.165f, 0.1f, 0);

        // Clearing inAttack hands velocity back to FixedUpdate, which replaces the dash momentum
        // with the chase speed on the next physics step.
        inAttack = false;

    }

    IEnumerator PunchAttack()
    {
        // PunchAttack leaves inAttack unset, so the boss keeps turning and chasing during the 0.8
        // s the punch hitbox is active. After 0.3 s it plays the PlayableDirector found on this
        // object.
        punchHitbox.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        director.Play();
        yield return new WaitForSeconds(0.5f);

        punchHitbox.SetActive(false);

    }

    IEnumerator Rotate360()
    {
        inAttack = true;
        // Zero velocity plus a kinematic body keep physics from moving the boss while the
        // coroutine sets its rotation directly.
        rig.velocity = Vector2.zero; // para o boss durante o ataque
        rig.isKinematic = true;
        spinHitbox.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        float elapsed = 0f;
        // eulerAngles.z is between 0 and 360 and the target is 360 more. Starting at 30, the spin
        // goes to 390, with z at 210 halfway through.
        float startRotation = transform.eulerAngles.z;
        float targetRotation = startRotation + 360f;

        while (elapsed < rotationDuration)
        {
            // The ratio stays below 1 inside the loop, so the line after the loop snaps to the
            // exact end angle, which matches the starting orientation.
            float z = Mathf.Lerp(startRotation, targetRotation, elapsed / rotationDuration);
            
            transform.rotation = Quaternion.Euler(0, 0, z);
            
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Corrige o ângulo final
        transform.rotation = Quaternion.Euler(0, 0, targetRotation);

        rig.isKinematic = false;
        spinHitbox.SetActive(false);
        inAttack = false;
    }
    void RamdomAttack()
    {
        // The integer Random.Range excludes its upper bound, so 0, 1 and 2 are equally likely.
        int randomIndex = Random.Range(0, 3);

        switch (randomIndex)
        {
            case 0:
                StartCoroutine(Rotate360());
                break;
            case 1:
                StartCoroutine(PunchAttack());
                break;
            case 2:
                StartCoroutine(DashAttck());
                break;
        }
    }

    IEnumerator Attacks()
    {
        while(true)
        {
            // The first attack comes only after one full cooldown.
            yield return new WaitForSeconds(attacksColldown);
            RamdomAttack();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Bullets take 1 hp and katana hits take 2. Each resets the flash timer.
        if(collision.gameObject.tag == "bullet")
        {
            hp += -1;
            sr.color = Color.red;
            colortime = Time.time;
            HpBar(hp);
        }

        if(collision.gameObject.tag == "katana")
        {
            hp += -2;
            sr.color = Color.red;
            colortime = Time.time;
            HpBar(hp);
        }

        // Damage just set colortime to now, so this reset only runs on an unrelated trigger; Update
        // clears the flash after the flash time.
        if(Time.time - colortime >= cooldowncolor)
        {
            sr.color = Color.white;
        }
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        // OnTriggerStay2D fires on every physics step of overlap, so the ultimate drains 0.2 hp
        // per step, which is 10 hp per second at a 0.02 s fixed step.
        if(collision.gameObject.tag == "ultimate")
        {
            hp += -0.2f;
            sr.color = Color.red;
            colortime = Time.time;
            HpBar(hp);
        }
    }

    public void HpBar(float hp)
    {
        slider.value = hp;
    }

    public void SetHp(float hp)
    {
        // Sets both the maximum and the value, so the bar is full at the given hp.
        slider.maxValue = hp;
        slider.value = hp;
    }
}
