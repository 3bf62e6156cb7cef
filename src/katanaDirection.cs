/*
 * Handles the katana. Each frame it aims at the mouse. Left click swings the blade through an arc
 * around the aim angle, with a flying slash and a trail. Right click dashes Ptrans forward by
 * DSTdistance using one of three charges, and the charges refill together DSTcooldown seconds
 * after the last is spent. colltime and colltime2 hold the swing and dash cooldowns left, for
 * GameController's overlays. Input is skipped while paused.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class katanaDirection : MonoBehaviour
{
    private Vector3 mousePos;
    private Vector3 direction;
    private float angle;

    public SpriteRenderer render;

    public Transform swordPivot;

    public float swingAngle; 
    public float swingDuration;
    public float swingCooldown;
    private float lastSwingTime;

    public Sprite swingSprite;
    public Sprite normalSprite;

    public TrailRenderer swingtrail;

    private float lastDST;

    public float DSTcooldown;  
    public float DSTdistance;
    public Transform Ptrans;

    public GameObject slashEfect;

    public Collider2D coll;

    public bool executando;

    /// <summary>
    /// Dash charges. They are spent one per right click and refilled to 3 only after reaching 0.
    /// </summary>
    public int stack = 3;

    public GameObject flySlash;

    public GameController gameController;

    public float colltime;

    public GameObject incooldown1;


    public float colltime2;

    void Update()
    {

        if(gameController.isPause)
        {
            return;
        }

        KatanaRotate();

        if(Input.GetMouseButtonDown(1))
        {
            SwingDash();
        }
        // lastDST is set only when the last charge is spent. With DSTcooldown 5, two seconds later
        // this reads 3.
        colltime2 = DSTcooldown - (Time.time - lastDST);

        // Refills all three charges at once, and only from zero.
        if((Time.time - lastDST > DSTcooldown) && stack == 0)
        {
            stack = 3;
        }


        colltime = swingCooldown - (Time.time - lastSwingTime);

        // SwingSword sets lastSwingTime before its first yield, so the next frame already sees the
        // cooldown.
        if (Input.GetMouseButtonDown(0) && Time.time - lastSwingTime > swingCooldown)
        {
            gameController.inCooldown1.SetActive(true);
            // The aim angle is captured here, so the arc stays centred on it even if the mouse
            // moves during the swing.
            StartCoroutine(SwingSword(angle));
        }

    }

    void KatanaRotate()
    {
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0f; // Evita que seja usado offset em Z

        direction = (mousePos - this.transform.position).normalized;
        angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }
     IEnumerator SwingSword(float baseAngle)
    {
        // The flying slash appears 2.5 units along the aim direction, rotated 240 degrees past the
        // aim angle.
        GameObject flyslash = Instantiate(flySlash, transform.position + direction * 2.5f, Quaternion.Euler(0, 0, angle + 240));
    
        coll.enabled = true;
        swingtrail.enabled = true;

        // Trocando o sprite
        render.sprite = swingSprite;

        lastSwingTime = Time.time;

        render.flipY = true;
        
        // Calculando ângulos de início e fim
        float startAngle = baseAngle - (swingAngle / 2f);
        // With swingAngle 120 and an aim of 30, the blade sweeps from -30 to 90 degrees.
        float endAngle = baseAngle + (swingAngle / 2f);

        float elapsed = 0f;
        while (elapsed < swingDuration)
        {
            float t = elapsed / swingDuration;
            // t stays below 1 in the loop, so the last frame is just short of endAngle before the
            // pivot is reset.
            float currentAngle = Mathf.Lerp(startAngle, endAngle, t);
            swordPivot.rotation = Quaternion.Euler(0, 0, currentAngle);

            elapsed += Time.deltaTime;
            yield return null;
        }
        
        swingtrail.enabled = false;

        // Volta ao estado normal
        render.sprite = normalSprite;

        swordPivot.rotation = Quaternion.identity;

        render.flipY = false;

        swordPivot.localEulerAngles = new Vector3(0, 0, swordPivot.localEulerAngles.z);
        // The blade's collider is live only for the length of the swing.
        coll.enabled = false;
        Destroy(flyslash, 0.3f);
    }

    void SwingDash()
    {
        executando = true;
    
        if(stack > 0)
        {
            stack = stack - 1;

            Vector3 rotation = new Vector3(0, 0, angle);
            // Three slash effects mark the start, midpoint and end of the dash; with DSTdistance
            // 4, they sit 0, 2 and 4 units along the aim.
            GameObject Slash1 = Instantiate(slashEfect, Ptrans.position, Quaternion.Euler(rotation));
            GameObject Slash2 = Instantiate(slashEfect, Ptrans.position + direction * DSTdistance/2, Quaternion.Euler(rotation));
            GameObject Slash3 = Instantiate(slashEfect, Ptrans.position + direction * DSTdistance, Quaternion.Euler(rotation));

            mousePos.z = 0f;
            
            // The dash moves the transform directly rather than through physics.
            Ptrans.position += direction * DSTdistance;

            Destroy(Slash1, 0.3f);
            Destroy(Slash3, 0.3f);
            Destroy(Slash2, 0.3f);

            // The recharge timer and overlay start only when the last charge is used.
            if(stack == 0)
            {
                gameController.incooldown2.SetActive(true);
                lastDST = Time.time;
            }
        }
    }
}
