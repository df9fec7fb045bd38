/*
 * Keeps a running step total and passes step and error messages, which arrive as strings, to
 * listener delegates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Seltedex.StepCounter;
using static UnityEngine.Time;

namespace Seltedex.StepCounter
{
    [System.Serializable]
    public class StepCounterUnity : MonoBehaviour
    {
        public int TotalStep = 0;

        public Action<int> StepListener;

        public Action<string> OnErrorStep;

        public void StartTracking()
        {
        }

        public void StopTracking()
        {
        }

        private void OnError(string errors)
        {
            if(!string.IsNullOrEmpty(errors))
            {
                if (OnErrorStep != null)
                    OnErrorStep(errors);
            }
        }

        private void OnNewStep(string steps)
        {
            if(!string.IsNullOrEmpty(steps))
            {
                // TryParse sets TotalStep to 0 when the text is not a number; for example, "12a"
                // gives 0. Negative counts are then clamped to 0.
                int.TryParse(steps, out TotalStep);
                if (TotalStep < 0)
                    TotalStep = 0;

            }

            // Listeners are also notified on an empty message and receive the unchanged total.
            if (StepListener != null)
                StepListener(TotalStep);
        }
    }

    public class StepCounterAndroid
    {
    }

    public class StepCounteriOS
    {
    }
}
