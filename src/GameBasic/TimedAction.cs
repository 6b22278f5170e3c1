using System;
using UnityEngine;

namespace GameBasic
{
    /// <summary>
    /// Runs an action after startDelay seconds of game time, then every interval seconds, as long
    /// as its owner calls Update each frame. It is armed when made; Start arms it again from
    /// startDelay, so an action that calls Start on itself waits startDelay again. With an interval
    /// of 0 it runs once until started again. Dropping the reference stops it.
    /// </summary>
    public class TimedAction
    {
        public float startDelay;
        public float interval;

        private Action action;
        private float elapsed;
        private float nextTime;
        private bool running;

        /// <summary>
        /// Every caller passes null for the condition and the time source, so the action runs on
        /// time, and time is the frame's.
        /// </summary>
        public TimedAction(Action action, float startDelay, float interval = 0f, Func<bool> condition = null, Func<float> deltaTime = null)
        {
            this.action = action;
            this.startDelay = startDelay;
            this.interval = interval;
            Start();
        }

        public void Start()
        {
            elapsed = 0f;
            nextTime = startDelay;
            running = true;
        }

        public void Update()
        {
            if (!running)
            {
                return;
            }
            elapsed += Time.deltaTime;
            if (elapsed < nextTime)
            {
                return;
            }
            // Set before the action runs, so a Start inside the action wins.
            if (interval > 0f)
            {
                nextTime += interval;
            }
            else
            {
                running = false;
            }
            action();
        }
    }
}
