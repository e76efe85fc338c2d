// Stand-in for a third-party Unity tweening library (one running tween): own code, written from how the game calls it.
using System;
using UnityEngine;

/// <summary>One tween: moves a value from its start to its end over time with an ease; setters chain.</summary>
public class LTDescr
{
    public LeanTweenType tweenType = LeanTweenType.linear;
    public Action onComplete;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;
    internal Action<Vector3> onUpdateVector3;
    internal GameObject gameObject;
    internal Func<Vector3> getStart;   // null: from is fixed at creation
    internal Action<Vector3> apply;
    internal Vector3 from, to;
    internal float time, delay, passed;
    internal bool started, pingPong, backwards, cancelled;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { tweenType = ease; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object param) { onCompleteObject = onComplete; onCompleteParam = param; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
    /// <summary>Runs forward and back without end; onComplete is then never called.</summary>
    public LTDescr setLoopPingPong() { pingPong = true; return this; }

    /// <summary>Advances by dt; returns true when the tween has finished.</summary>
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started) { started = true; if (getStart != null) from = getStart(); }
        passed += dt;
        float t = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        float e = Ease(tweenType, backwards ? 1f - t : t);
        apply(e == 1f ? to : e == 0f ? from : from + (to - from) * e);
        if (t < 1f) return false;
        if (!pingPong) return true;
        passed = 0f;
        backwards = !backwards;
        return false;
    }

    static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f, s2 = s * 1.525f;
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2f - t);
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Cube(2f - 2f * t) / 2f;
            case LeanTweenType.easeOutBack: return 1f + (s + 1f) * Cube(t - 1f) + s * (t - 1f) * (t - 1f);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f ? 2f * t * 2f * t * ((s2 + 1f) * 2f * t - s2) / 2f
                                : ((2f * t - 2f) * (2f * t - 2f) * ((s2 + 1f) * (2f * t - 2f) + s2) + 2f) / 2f;
            default: return t;
        }
    }

    static float Cube(float x) => x * x * x;
}
