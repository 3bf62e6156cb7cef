/*
 * When a collider leaves this trigger, its object moves to the configured physics layer and
 * sorting layer, and so does every child SpriteRenderer, so the object draws and collides on
 * another level.
 */
using UnityEngine;

namespace Cainos.PixelArtTopDown_Basic
{
    public class LayerTrigger : MonoBehaviour
    {
        public string layer;
        public string sortingLayer;

        void OnTriggerExit2D(Collider2D other)
        {
            other.gameObject.layer = LayerMask.NameToLayer(layer);
            other.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;

            SpriteRenderer[] renderers = other.gameObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (var r in renderers)
            {
                r.sortingLayerName = sortingLayer;
            }
        }
    }
}
