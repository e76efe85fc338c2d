// Stand-in for a third-party Unity tweening library (tween factory and frame driver): own code, written from how the game calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts tweens on GameObjects. A hidden component created on first use advances them every
/// frame by Time.deltaTime. The start value is read when the tween starts (after its delay).
/// </summary>
public static class LeanTween
{
    static TweenDriver driver;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.position, v => t.position = v, to, time);
    }

    /// <summary>Moves the anchored position of a UI rectangle.</summary>
    public static LTDescr move(RectTransform rect, Vector3 to, float time) =>
        Add(rect.gameObject, () => rect.anchoredPosition3D, v => rect.anchoredPosition3D = v, to, time);

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, to, time);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, to, time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, to, time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => scale(gameObject.transform, to, time);

    public static LTDescr scale(RectTransform rect, Vector3 to, float time) => scale((Transform)rect, to, time);

    static LTDescr scale(Transform t, Vector3 to, float time) =>
        Add(t.gameObject, () => t.localScale, v => t.localScale = v, to, time);

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, () => t.localScale.x, x => { Vector3 s = t.localScale; s.x = x; t.localScale = s; }, to, time);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, () => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, to, time);
    }

    /// <summary>Turns the local Z angle (degrees) to the given value.</summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Axis(gameObject, () => t.localEulerAngles.z, z => { Vector3 e = t.localEulerAngles; e.z = z; t.localEulerAngles = e; }, to, time);
    }

    /// <summary>Calls onUpdate each frame with the value going from 'from' to 'to'.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
    {
        LTDescr d = Add(gameObject, null, v => onUpdate(v.x), new Vector3(to, 0f, 0f), time);
        d.from = new Vector3(from, 0f, 0f);
        return d;
    }

    /// <summary>Hands the value going from 'from' to 'to' to the callback given with setOnUpdate.</summary>
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, null, v => d.onUpdateVector3?.Invoke(v), to, time);
        d.from = from;
        return d;
    }

    /// <summary>Stops every tween on the object where it is, without completion callbacks.</summary>
    public static void cancel(GameObject gameObject)
    {
        if (driver == null) return;
        foreach (LTDescr d in driver.tweens)
            if (d.gameObject == gameObject) d.cancelled = true;
        driver.tweens.RemoveAll(d => d.cancelled);
    }

    public static bool isTweening(GameObject gameObject) =>
        driver != null && driver.tweens.Exists(d => !d.cancelled && d.gameObject == gameObject);

    static LTDescr Axis(GameObject gameObject, Func<float> get, Action<float> set, float to, float time) =>
        Add(gameObject, () => new Vector3(get(), 0f, 0f), v => set(v.x), new Vector3(to, 0f, 0f), time);

    static LTDescr Add(GameObject gameObject, Func<Vector3> getStart, Action<Vector3> apply, Vector3 to, float time)
    {
        if (driver == null)
        {
            GameObject host = new GameObject("~TweenDriver");
            UnityEngine.Object.DontDestroyOnLoad(host);
            driver = host.AddComponent<TweenDriver>();
        }
        LTDescr d = new LTDescr { gameObject = gameObject, getStart = getStart, apply = apply, to = to, time = time };
        driver.tweens.Add(d);
        return d;
    }

    /// <summary>The hidden component that advances the tweens once a frame.</summary>
    internal sealed class TweenDriver : MonoBehaviour
    {
        internal readonly List<LTDescr> tweens = new List<LTDescr>();

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (LTDescr d in tweens.ToArray())
            {
                if (d.cancelled) continue;
                if (d.gameObject == null) { d.cancelled = true; continue; }
                if (!d.Advance(dt)) continue;
                d.cancelled = true;
                tweens.Remove(d);
                d.onComplete?.Invoke();
                d.onCompleteObject?.Invoke(d.onCompleteParam);
            }
            tweens.RemoveAll(d => d.cancelled);
        }
    }
}
