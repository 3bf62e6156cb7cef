/*
 * Handles damage to the enemy. Bullets cost 1 hp, katana hits cost 2, and each call while
 * overlapping the ultimate costs 1. Each bullet or katana hit tints the sprite red and stretches
 * it to height 2.2 for cooldowncolor seconds, after which Update restores it. At zero hp or below
 * it destroys the tesserblow object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tessserhitbox : MonoBehaviour
{
    public int hp;
    public Collider2D coll;
    public GameObject tesserblow;
    public SpriteRenderer sr;
    private float cooldowncolor = 0.1f;
    private float colortime;
    public Transform transfor;

    void Start()
    {
        
    }

    void Update()
    {
        if (hp <= 0)
        {
            sr.color = Color.red;
            transfor.localScale = new Vector3(transfor.localScale.x, 2.2f, transfor.localScale.z);
            Destroy(tesserblow);
        }

        // colortime marks the last hit, so the red flash lasts 0.1 s after it.
        if (Time.time - colortime >= cooldowncolor)
        {
            sr.color = Color.white;
            transfor.localScale = new Vector3(transfor.localScale.x, transfor.localScale.x, transfor.localScale.z);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "bullet")
        {
            hp += -1;
            sr.color = Color.red;
            colortime = Time.time;
            transfor.localScale = new Vector3(transfor.localScale.x, 2.2f, transfor.localScale.z);
        }
        if (collision.gameObject.tag == "katana")
        {
            hp += -2;
            sr.color = Color.red;
            colortime = Time.time;
            transfor.localScale = new Vector3(transfor.localScale.x, 2.2f, transfor.localScale.z);
        }
        // Just after a hit this difference is zero, so the reset only fires for an entry that was
        // not a hit.
        if (Time.time - colortime >= cooldowncolor)
        {
            sr.color = Color.white;
            transfor.localScale = new Vector3(transfor.localScale.x, transfor.localScale.x, transfor.localScale.z);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "ultimate")
        {
            hp = hp - 1;
            sr.color = Color.red;
            // The ultimate refreshes only the color timestamp; it does not stretch the sprite.
            colortime = Time.time;
        }
    }

}
