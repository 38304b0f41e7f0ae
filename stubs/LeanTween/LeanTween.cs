// Stand-in for the LeanTween tweening library: a small working replacement written from its callers.
// Tweens run over their duration with the chosen ease, driven by the engine stand-in's frames
// (scaled time unless setIgnoreTimeScale).
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float from, to, duration, elapsed;
    internal Vector3 fromVector, toVector;
    internal Action<LTDescr, float> apply;
    internal Func<float, float> ease = t => t;
    internal bool ignoreTimeScale;
    Action onComplete;
    Action<float> onUpdate;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
    public LTDescr setEaseOutExpo() { ease = t => t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t); return this; }
    public LTDescr setEaseInExpo() { ease = t => t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1)); return this; }

    public LTDescr setEaseOutElastic()
    {
        ease = t => t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
        return this;
    }

    public LTDescr setEaseOutBounce()
    {
        ease = t =>
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        };
        return this;
    }

    // Moves the tween on by dt; true when it has ended.
    internal bool Advance(float dt)
    {
        elapsed += dt;
        float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1f);
        float e = ease(t);
        apply(this, e);
        if (onUpdate != null) onUpdate(from + (to - from) * e);
        if (t < 1) return false;
        if (onComplete != null) onComplete();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Host.frameUpdate += Update;
        Host.reset += () => tweens.Clear();
    }

    static void Update(float scaled, float unscaled)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.target == null) { tweens.Remove(tween); continue; }
            float dt = tween.ignoreTimeScale ? unscaled : scaled;
            if (dt <= 0 && tween.duration > 0) continue;
            bool ended;
            try { ended = tween.Advance(dt); }
            catch (Exception e) { Host.LogException(e); ended = true; }
            if (ended) tweens.Remove(tween);
        }
    }

    static LTDescr Add(GameObject target, float time, Action<LTDescr, float> apply)
    {
        var tween = new LTDescr { target = target, duration = time, apply = apply, from = 0, to = 1 };
        tweens.Add(tween);
        return tween;
    }

    static LTDescr Vector(GameObject target, Vector3 from, Vector3 to, float time, Action<Transform, Vector3> set)
    {
        LTDescr tween = Add(target, time, (d, e) => set(d.target.transform, d.fromVector + (d.toVector - d.fromVector) * e));
        tween.fromVector = from;
        tween.toVector = to;
        return tween;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Vector(gameObject, gameObject.transform.localScale, to, time, (t, v) => t.localScale = v);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Vector3 p = gameObject.transform.position;
        return Vector(gameObject, p, new Vector3(p.x, to, p.z), time, (t, v) => t.position = new Vector3(t.position.x, v.y, t.position.z));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Vector3 p = gameObject.transform.localPosition;
        return Vector(gameObject, p, new Vector3(to, p.y, p.z), time, (t, v) => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Vector3 p = gameObject.transform.localPosition;
        return Vector(gameObject, p, new Vector3(p.x, to, p.z), time, (t, v) => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z));
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = Add(gameObject, time, (d, e) => { });
        tween.from = from;
        tween.to = to;
        return tween;
    }
}
