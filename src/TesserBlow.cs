/*
 * An enemy that chases the player until the player enters its area trigger, then fires lasers with
 * a warning first. Update starts the Laser coroutine whenever the cooldown has passed. The
 * coroutine does nothing unless inArea is set, so outside the area it simply tries again next
 * frame. While firingLaser is set, FixedUpdate holds the body still.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TesserBlow : MonoBehaviour
{
    public float speed;
    private Transform player;
    public Rigidbody2D rb;
    public float hp;
    public bool inArea = false;
    public Collider2D area;
    public float cooldown;
    private float lastLaserTime = 0f;
    public GameObject laser;
    private Vector3 MousePos;
    private Vector2 direction;
    public float destroytime;
    public float laserDistance;
    public GameObject laserAlarm;
    bool firingLaser = false;
    private void Start()
    {
        // Needs an object tagged Player in the scene at start.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void Update()
    {
        if (hp == 0) { Destroy(gameObject); }

        if (Time.time - lastLaserTime >= cooldown)
        {
            StartCoroutine(Laser());
        }
    }

    private void FixedUpdate()
    {
        // firingLaser holds it still from the warning until the laser spawns.
        if(inArea == false && firingLaser == false)
        {
            direction = (player.position - transform.position).normalized;
            rb.velocity = direction * speed;
        }
        else
        {
            rb.velocity = new Vector2(0, 0);
        }
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            inArea = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if(collider.gameObject.tag == "Player")
        {
            inArea = false;
        }
    }

    IEnumerator Laser()
    {
        if (inArea == true)
        {
            firingLaser = true;
            // This is set before the first yield, so Update's next check already sees the cooldown
            // running and does not start a second laser.
            lastLaserTime = Time.time;
            direction = (player.position - transform.position).normalized;
            // The rotation points the warning and the laser at the player; a direction of (0,1)
            // gives 90 degrees.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Both spawn laserDistance units out along that direction, aimed where the player
            // stood when the warning appeared.
            Vector3 spawnPos = transform.position + (Vector3) direction * laserDistance;
            Destroy(Instantiate(laserAlarm, spawnPos, Quaternion.Euler(0, 0, angle)), 0.5f);
            yield return new WaitForSeconds(0.5f);
            // The warning is destroyed after 0.5 s, and the laser appears only after a full
            // second.
            yield return new WaitForSeconds(0.5f);
            GameObject laserShot = Instantiate(laser, spawnPos, Quaternion.Euler(0, 0, angle));
            firingLaser = false;
            Destroy(laserShot, destroytime);
        }
    }
}
