using UnityEngine;

namespace GameBasic
{
    /// <summary>
    /// Counts game time up towards a target: Start resets the count, Update adds the frame's time.
    /// A target of 0 means no target is set.
    /// </summary>
    public class TimeCounter
    {
        public float target;

        private float time;

        /// <summary>
        /// Seconds counted since Start.
        /// </summary>
        public float Time
        {
            get { return time; }
        }

        /// <summary>
        /// How far the count is towards the target, from 0 to 1.
        /// </summary>
        public float Completion
        {
            get { return target > 0f ? Mathf.Clamp01(time / target) : 1f; }
        }

        public void SetTarget(float target)
        {
            this.target = target;
        }

        public void Start()
        {
            time = 0f;
        }

        public void Update()
        {
            time += UnityEngine.Time.deltaTime;
        }

        public bool HasTarget()
        {
            return target != 0f;
        }

        public bool ReachTarget()
        {
            return time >= target;
        }
    }
}
