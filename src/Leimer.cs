/*
 * Drives a ranged enemy that faces and walks toward the object tagged Player and stops once the
 * player enters its trigger. While the player is in range, it fires a purple projectile every
 * Cooldown seconds. The trigger callbacks set inArea, which both movement and attack read.
 * attacking freezes the facing for the half second of each shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Leimer : MonoBehaviour
{
    private Transform player;
    private Vector3 Direction;
    private float Angle;
    private bool inArea;
    public Rigidbody2D rig;
    public Collider2D coll;
    public float speed;
    public Animator anim;
    public float Cooldown;
    private float lastattacktime;
    public GameObject purple;
    public float force;
    private bool attacking = false;

    void Start()
    {
        // Looked up once, so an object tagged Player must exist when this starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    
    void Update()
    {
        spin();
        // A coroutine starts every frame. It ends at once unless the player is in range and the
        // cooldown has passed.
        StartCoroutine(Attack());

    }

    void spin()
    {
        if(attacking)
        {
            return;
        }

        Direction = (player.position - transform.position).normalized;
        Angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
        // The +90 offset turns the sprite's local down axis toward the player.
        transform.rotation = Quaternion.Euler(0, 0, Angle + 90f);
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            inArea = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            inArea = false;
        }
    }
    void FixedUpdate()
    {
        if(!inArea)
        {
            // Direction is refreshed only by spin, so while attacking the enemy keeps its last
            // heading. The z component is dropped when the value is assigned to a 2D velocity.
            rig.velocity = (Direction * speed);
        }
        else
        {
            rig.velocity = new Vector2(0, 0);
        }
    }

    IEnumerator Attack()
    {
        if(inArea && Time.time - lastattacktime >= Cooldown)
        {
            attacking = true;

            // Set before the first yield, so the coroutines started on the following frames fail
            // the cooldown check.
            lastattacktime = Time.time;
            anim.SetBool("attack", true);

            yield return new WaitForSeconds(0.25f);

            GameObject Purple = Instantiate(purple, transform.position, Quaternion.identity);
            // spin is frozen while attacking, so the shot goes where the enemy faced when the
            // attack began.
            Purple.GetComponent<Rigidbody2D>().AddForce(Direction * force, ForceMode2D.Impulse);

            yield return new WaitForSeconds(0.25f);

            anim.SetBool("attack", false);
            attacking = false;

            Destroy(Purple, 3f);
        }
    }
}
