/*
 * Aims a gun sprite at the mouse and handles two attacks. Left click fires a bullet from a
 * 12-round clip that refills ClipColldown seconds after it empties. Holding right click drops an
 * explosion at the cursor every explocollwon seconds. firecoll and explocoll hold the time left on
 * each cooldown and are read by GameController for its overlays. Input is skipped while the
 * controller reports a pause.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using Unity.VisualScripting;
using UnityEngine;

public class Gun : MonoBehaviour
{
    private Vector3 MousePos;
    private Vector2 Direction;

    private float Angle;

    public SpriteRenderer render;
    public Sprite fireSprite;

    public GameObject bullet;


    public Sprite normalSprite;
    public Rigidbody2D bulletRig;

    public float force;

    /// <summary>
    /// Rounds left in the clip. Update refills it to 12 after the reload delay.
    /// </summary>
    public  int clip = 12;
    private float lastFireTime;

    public float ClipColldown;

    public float firecoll;

    public GameObject explosion;

    public float explocollwon;

    public float explocoll;

    private float explotime;

    public GameController gameController;


    
    void Update()
    {

        if(gameController.isPause)
        {
            return;
        }
        
        GunRotate();

        // Fire decrements clip before its first yield, so several clicks in a row cannot fire more
        // rounds than the clip holds.
        if (Input.GetMouseButtonDown(0) && clip > 0)
        {
            StartCoroutine(Fire());
        }  

        // lastFireTime is set only when the clip empties, so this counts from that moment. With
        // ClipColldown 2, half a second later it reads 1.5, and it goes negative once the refill
        // is due.
        firecoll = ClipColldown - (Time.time - lastFireTime);

        if ((Time.time - lastFireTime > ClipColldown) && clip < 1)
        {
            clip = 12;
        }
    
        explocoll = explocollwon - (Time.time - explotime);

        // GetMouseButton is true while held, so holding right click fires an explosion every time
        // the cooldown ends.
        if(Input.GetMouseButton(1) && (Time.time - explotime >= explocollwon))
        {
            ExploAttack();
        }

    }

    void GunRotate()
    {
        MousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        MousePos.z = 0;

        Direction = (MousePos - this.transform.position).normalized;

        Angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;

        transform.rotation = Quaternion.Euler(0, 0, Angle);
        // Flips the sprite when the cursor is left of the gun so it is not drawn upside down.
        render.flipY = MousePos.x < transform.position.x;
    }

    IEnumerator Fire()
    {
        render.sprite = fireSprite;
        clip += -1;

        if(clip < 1)
        {
            gameController.incooldown3.SetActive(true);
            lastFireTime = Time.time;
        }

        yield return new WaitForSeconds(0.1f);

        // The bullet spawns after a 0.1 s delay using the current Angle and Direction, which
        // GunRotate keeps updating, so it follows the mouse during the delay. It starts at the
        // child named "gun".
        GameObject Bullet = Instantiate(bullet, transform.Find("gun").transform.position, Quaternion.Euler(0, 0, Angle));
        Bullet.GetComponent<Rigidbody2D>().AddForce(Direction * force, ForceMode2D.Impulse);
        Destroy(Bullet, 1f);
        yield return new WaitForSeconds(0.1f);

        render.sprite = normalSprite;

    }

    void ExploAttack()
    {
        gameController.incooldown4.SetActive(true);
        explotime = Time.time;
        // MousePos is the cursor point GunRotate computed earlier this frame.
        GameObject EXPLOSION = Instantiate(explosion, MousePos, quaternion.Euler(0, 0, 0));

        Destroy(EXPLOSION, 1f);
    }
}
