/*
 * Reads WASD each frame into a normalized velocity for the Rigidbody2D. It also gives the Animator
 * a facing direction and a moving flag.
 */
using UnityEngine;

namespace Cainos.PixelArtTopDown_Basic
{
    public class TopDownCharacterController : MonoBehaviour
    {
        public float speed;

        private Animator animator;

        void Start()
        {
            animator = GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {
            Vector2 velocity = Vector2.zero;

            // A wins over D, and W wins over S, when both keys are held. The vertical check runs
            // second, so a diagonal leaves Direction at the up or down value (1 or 0).
            if (Input.GetKey(KeyCode.A))
            {
                velocity.x = -1;
                animator.SetInteger("Direction", 3);
            }
            else if (Input.GetKey(KeyCode.D))
            {
                velocity.x = 1;
                animator.SetInteger("Direction", 2);
            }

            if (Input.GetKey(KeyCode.W))
            {
                velocity.y = 1;
                animator.SetInteger("Direction", 1);
            }
            else if (Input.GetKey(KeyCode.S))
            {
                velocity.y = -1;
                animator.SetInteger("Direction", 0);
            }

            // Keeps diagonals at unit length, so they are not faster: (1,1) becomes about
            // (0.707,0.707).
            velocity.Normalize();
            animator.SetBool("IsMoving", velocity.magnitude > 0);

            GetComponent<Rigidbody2D>().velocity = speed * velocity;
        }
    }
}
