using System;
using UnityEngine;

namespace CommonWorkFlow
{
    /// <summary>
    /// Flies its object from a start to a target along a quadratic Bezier curve whose control
    /// point is the midpoint raised by jumpHeight, over the given seconds of game time. On arrival
    /// it runs the callback and hides the object (pooled diamonds, the bonus star).
    /// </summary>
    public class BezierBase : MonoBehaviour
    {
        public float jumpHeight = 1f;

        private Vector3 startPos;
        private Vector3 controlPos;
        private Vector3 targetPos;
        private Action onArrive;
        private float time;
        private float elapsed;
        private bool flying;

        /// <summary>
        /// Starts a flight in world positions; it moves while the object is active.
        /// </summary>
        public void InitEmit(Vector3 start, Vector3 target, Action onArrive, float time = 1f)
        {
            startPos = start;
            targetPos = target;
            controlPos = (start + target) / 2f + Vector3.up * jumpHeight;
            this.onArrive = onArrive;
            this.time = time;
            elapsed = 0f;
            flying = true;
            transform.position = start;
        }

        void Update()
        {
            if (!flying)
            {
                return;
            }
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / time);
            float u = 1f - t;
            transform.position = startPos * (u * u) + controlPos * (2f * u * t) + targetPos * (t * t);
            if (t >= 1f)
            {
                flying = false;
                if (onArrive != null)
                {
                    onArrive();
                }
                OnArrive();
            }
        }

        /// <summary>
        /// Hides the object once it has arrived.
        /// </summary>
        protected virtual void OnArrive()
        {
            gameObject.SetActive(false);
        }
    }
}
