// Stand-in for LeanTween, the tweening library, which no registry serves: move() slides an object to a point over a
// time, frame by frame, then runs the action given to setOnComplete once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal float time, elapsed;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    static List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr tween = new LTDescr { target = gameObject, from = gameObject.transform.position, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    internal static void Step()
    {
        foreach(LTDescr tween in tweens.ToList())
        {
            if(tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed = Math.Min(tween.elapsed + Time.deltaTime, tween.time);
            tween.target.transform.position = tween.from + (tween.to - tween.from) * (tween.elapsed / tween.time);
            if(tween.elapsed >= tween.time)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
