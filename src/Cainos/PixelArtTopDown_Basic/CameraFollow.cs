/*
 * Records the camera's offset from a target at start, then eases the camera toward the target plus
 * that offset every frame. It does nothing while no target is assigned.
 */
using UnityEngine;

namespace Cainos.PixelArtTopDown_Basic
{
    public class CameraFollow : MonoBehaviour
    {
        public Transform target;
        public float lerpSpeed = 1;

        private Vector3 offset;
        private Vector3 targetPos;

        void Start()
        {
            if (target == null) return;

            offset = transform.position - target.position;
        }

        void Update()
        {
            if (target == null) return;

            targetPos = target.position + offset;
            // With lerpSpeed 1 at 60 fps, each frame closes about 1.7% of the remaining gap.
            transform.position = Vector3.Lerp(transform.position, targetPos, lerpSpeed * Time.deltaTime);
        }
    }
}
