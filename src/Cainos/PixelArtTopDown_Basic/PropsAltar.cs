/*
 * Fades a set of rune sprites in while something is inside this trigger and out after it leaves.
 * Each frame it eases one shared color's alpha toward 1 or 0 and writes that color to every rune.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cainos.PixelArtTopDown_Basic
{
    public class PropsAltar : MonoBehaviour
    {
        public List<SpriteRenderer> runes;
        public float lerpSpeed;

        private Color curColor;
        private Color targetColor;

        private void Awake()
        {
            // The RGB comes from the first rune, so the list must hold at least one entry; after
            // this only alpha changes.
            targetColor = runes[0].color;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            targetColor.a = 1f;
        }

        void OnTriggerExit2D(Collider2D other)
        {
            targetColor.a = 0f;
        }

        void Update()
        {
            curColor = Color.Lerp(curColor, targetColor, lerpSpeed * Time.deltaTime);

            foreach (var r in runes)
            {
                r.color = curColor;
            }
        }
    }
}
