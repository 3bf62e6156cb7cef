/*
 * Runs a melee enemy that steers straight at the Player-tagged object every physics step and plays
 * its attack animation for half a second every Cooldown seconds, whatever the distance. It keeps
 * its own health: bullets take 1 hp by collision or trigger, katana triggers take 2, and each
 * physics step in an ultimate takes 1, with each hit flashing red for flashduration. At zero hp it
 * turns red and destroys itself 0.3 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Noctespina : MonoBehaviour
{
    private Rigidbody2D rig;
    private Collider2D coli;
    private SpriteRenderer render;
    private Animator anim;
    public float speed;
    private Vector2 Direction;
    private float Angle;
    public float hp;

    private float flashtime;
    private float flashduration = 0.3f;
    

    public float Cooldown;
    private float attacktime;
    private Transform player;
    
    void Start()
    {
        rig = GetComponent<Rigidbody2D>();
        coli = GetComponent<Collider2D>();
        render = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    
    void Update()
    {   
        // Attack sets attacktime before its first yield, so this check fails on later frames until
        // Cooldown has passed again.
        if(Time.time - attacktime >= Cooldown)
        {  
         StartCoroutine(Attack());
        }

        // Repeats every frame after death. The flash reset below can turn the sprite white again
        // once the flash time has passed.
        if(hp <= 0)
        {
            render.color = Color.red;
            Destroy(gameObject, 0.3f);
        }

        if(Time.time - flashtime >= flashduration)
        {
            render.color = Color.white;
        }

    }

    void FixedUpdate()
    {
        Direction = (player.position - transform.position).normalized;

        Angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;

        // Velocity is set outright on every step, so outside pushes do not last; with speed 3 the
        // enemy always closes at 3 units per second.
        rig.velocity = Direction * speed;
        // Logs the speed on every physics step. This equals speed unless the enemy sits exactly on
        // the player, where the normalized direction is zero.
        Debug.Log($"Velocidade: {rig.velocity.magnitude}");
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "bullet")
        {
            flashtime = Time.time;
            render.color = Color.red;
            hp += -1;
        }
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "katana")
        {
            flashtime = Time.time;
            render.color = Color.red;
            hp += -2;
        }
        
        if(collision.tag == "bullet")
        {
            flashtime = Time.time;
            render.color = Color.red;
            hp += -1;
        }
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "ultimate")
        {
            // Applies once per physics step of overlap.
            hp --;
            flashtime = Time.time;
            render.color = Color.red;
        }
    } 

    IEnumerator Attack()
    {

        attacktime = Time.time;
        anim.SetBool("attack", true);
        yield return new WaitForSeconds(0.5f);
        anim.SetBool("attack", false);
    }

}
