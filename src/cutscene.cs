/*
 * Moves a cutscene character to the right at speed with the run animation on. While blabla is
 * true, it leaves the velocity as it was; DialogueController clears blabla when its dialogue ends.
 */
using UnityEngine;

public class cutscene : MonoBehaviour
{
    public Transform player;
    public Collider2D coll;
    public float speed;
    public bool blabla;
    public Rigidbody2D rig;
    public GameObject canva;
    public Animator anim;

    void Start()
    {
        anim.SetBool("run", true);  
    }


    void Update()
    {
      if(blabla)
      {
            return;
      }
            
    }

    void FixedUpdate()
    {
        if(blabla)
        {
            return;
        }

        // Velocity is set on every step, so only speed decides the pace.
        rig.velocity = Vector2.right * speed;
    }
}
