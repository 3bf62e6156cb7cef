/*
 * Keeps the health of a Leimer enemy on its hitbox. Katana triggers take 2 hp, bullet triggers or
 * collisions take 1, and each physics step inside an ultimate takes 1, with every hit flashing the
 * sprite red for cooldowncolor seconds. When hp reaches zero, Update tints the sprite red and
 * destroys the leimer object 0.3 s later.
 */
using UnityEngine;

public class LeimerHitbox : MonoBehaviour
{
    public float hp;
    private Collider2D coli;
    public GameObject leimer;
    public SpriteRenderer render;
    private bool demage;
    private float colortime;
    public float cooldowncolor = 0.1f;

    void Start()
    {
        coli = GetComponent<Collider2D>();
    }

    
    void Update()
    {
        // Runs on every frame after death, scheduling the destroy again. The flash check below can
        // still turn the sprite white in the same frame.
        if(hp <= 0)
        {
            render.color = Color.red;
            Destroy(leimer, 0.3f);
        }

        if(Time.time - colortime >= cooldowncolor)
        {
            render.color = Color.white;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "katana")
        {
            render.color = Color.red;
            colortime = Time.time;
            hp += -2;
            demage = true;
        }
        
        // Bullets count both as triggers and as collisions, depending on whether the bullet's
        // collider is a trigger.
        if(collision.tag == "bullet")
        {
            render.color = Color.red;
            colortime = Time.time;
            hp += -1;
            demage = true;
        }
    }
    void OnCollisionEnter2D(Collision2D collision){
        if(collision.gameObject.tag == "bullet")
        {
            render.color = Color.red;
            colortime = Time.time;
            hp += -1f;
            demage = true;

        }

    }
    void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "ultimate")
        {
            // Applies once per physics step of overlap, which is 50 hp per second at a 0.02 s
            // fixed step.
            hp --;
            render.color = Color.red;
            colortime = Time.time;
            demage = true;
        }
    }
}
