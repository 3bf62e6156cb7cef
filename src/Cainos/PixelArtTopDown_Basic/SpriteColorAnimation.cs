/*
 * Loops a sprite's color through a gradient, once every `time` seconds.
 */
using UnityEngine;

namespace Cainos.PixelArtTopDown_Basic
{
    public class SpriteColorAnimation : MonoBehaviour
    {
        public Gradient gradient;
        public float time;

        private SpriteRenderer sr;
        private float timer;

        private void Start()
        {
            // The random start phase keeps several instances from cycling in step.
            timer = time * Random.value; 
            sr = GetComponent<SpriteRenderer>();
        }

        private void Update()
        {
            if (sr)
            {
                timer += Time.deltaTime;
                if (timer > time) { timer = 0; }
                // With time 2 and timer 1.5, the gradient is sampled at 0.75.
                sr.color = gradient.Evaluate(timer / time);
            }
        }
    }
}
