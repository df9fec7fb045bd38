// Stands in for DigitalRuby's Tween script: GameObject.Tween(key, start, end, duration, scale,
// progress, completion) for Vector3. A hidden TweenRunner on the object advances its tweens each
// frame by Time.deltaTime; a new tween with the same key on the object replaces the old one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> CubicEaseIn = p => p * p * p;
    }

    public class Vector3Tween
    {
        public object Key;
        public Vector3 StartValue, EndValue, CurrentValue;
        public float Duration, CurrentTime, CurrentProgress;
        internal Func<float, float> Scale;
        internal Action<Vector3Tween> Progress, Completion;
    }

    public static class GameObjectTweenExtensions
    {
        public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration,
            Func<float, float> scaleFunc, Action<Vector3Tween> progress, Action<Vector3Tween> completion = null)
        {
            TweenRunner runner = obj.GetComponent<TweenRunner>();
            if (runner == null) runner = obj.AddComponent<TweenRunner>();
            var t = new Vector3Tween { Key = key, StartValue = start, EndValue = end, CurrentValue = start, Duration = duration,
                Scale = scaleFunc, Progress = progress, Completion = completion };
            runner.Tweens.RemoveAll(o => Equals(o.Key, key));
            runner.Tweens.Add(t);
            return t;
        }
    }

    public class TweenRunner : MonoBehaviour
    {
        internal List<Vector3Tween> Tweens = new List<Vector3Tween>();

        void Update()
        {
            foreach (Vector3Tween t in Tweens.ToArray())
            {
                if (!Tweens.Contains(t)) continue;
                t.CurrentTime = Mathf.Min(t.CurrentTime + Time.deltaTime, t.Duration);
                t.CurrentProgress = t.Duration <= 0 ? 1f : t.CurrentTime / t.Duration;
                float s = t.Scale != null ? t.Scale(t.CurrentProgress) : t.CurrentProgress;
                t.CurrentValue = t.StartValue + (t.EndValue - t.StartValue) * s;
                if (t.Progress != null) t.Progress(t);
                if (t.CurrentProgress >= 1f)
                {
                    Tweens.Remove(t);
                    if (t.Completion != null) t.Completion(t);
                }
            }
        }
    }
}
