// Stand-in for the LeanTween tweening library: tweens of position, rotation, scale and values, and
// delayed calls, advanced each frame by the engine's loop. A tween takes its start value on its first
// step; cancelling one drops it without its completion call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeOutExpo, easeInOutSine }

public class LTDescr {
    public int id => uniqueId;
    public int uniqueId { get; internal set; }
    internal GameObject gameObject;
    internal float time, passed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Func<Action<float>> begin;
    internal Action<float> step;
    internal Action<float> onUpdateFloat;
    internal Action<Color> onUpdateColor;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    internal float Eased(float t) {
        switch (ease) {
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
            default: return t;
        }
    }
}

public static class LeanTween {
    static List<LTDescr> tweens = new List<LTDescr>();
    static int nextId;

    static LTDescr Add(GameObject gameObject, float time, Func<Action<float>> begin) {
        var d = new LTDescr { uniqueId = ++nextId, gameObject = gameObject, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static float Lerp(float a, float b, float t) => a + (b - a) * t;
    static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

    internal static void Update(float deltaTime) {
        foreach (LTDescr d in tweens.ToList()) {
            if (!tweens.Contains(d)) continue;
            if (d.gameObject is object && d.gameObject == null) {
                tweens.Remove(d);
                continue;
            }
            d.passed += deltaTime;
            float t = d.time <= 0 ? 1 : Math.Min(1, d.passed / d.time);
            Engine.Guard(() => {
                d.step ??= d.begin?.Invoke();
                d.step?.Invoke(d.Eased(t));
            }, "tween");
            if (t < 1) continue;
            tweens.Remove(d);
            if (d.onComplete != null) Engine.Guard(d.onComplete, "tween completion");
        }
    }

    public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, delayTime, null).setOnComplete(callback);

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, time, () => {
        Vector3 from = go.transform.localPosition;
        return t => go.transform.localPosition = Lerp(from, to, t);
    });

    static LTDescr MoveLocalAxis(GameObject go, int axis, float to, float time) => Add(go, time, () => {
        Vector3 from = go.transform.localPosition;
        float start = axis == 0 ? from.x : axis == 1 ? from.y : from.z;
        return t => {
            Vector3 p = go.transform.localPosition;
            float v = Lerp(start, to, t);
            go.transform.localPosition = new Vector3(axis == 0 ? v : p.x, axis == 1 ? v : p.y, axis == 2 ? v : p.z);
        };
    });

    public static LTDescr moveLocalX(GameObject go, float to, float time) => MoveLocalAxis(go, 0, to, time);
    public static LTDescr moveLocalY(GameObject go, float to, float time) => MoveLocalAxis(go, 1, to, time);
    public static LTDescr moveLocalZ(GameObject go, float to, float time) => MoveLocalAxis(go, 2, to, time);

    public static LTDescr moveY(GameObject go, float to, float time) => Add(go, time, () => {
        float from = go.transform.position.y;
        return t => {
            Vector3 p = go.transform.position;
            go.transform.position = new Vector3(p.x, Lerp(from, to, t), p.z);
        };
    });

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Add(go, time, () => {
        Vector3 from = go.transform.localRotation.eulerAngles;
        to = new Vector3(Closest(from.x, to.x), Closest(from.y, to.y), Closest(from.z, to.z));
        return t => go.transform.localRotation = Quaternion.Euler(Lerp(from, to, t));
    });

    static LTDescr RotateAxis(GameObject go, int axis, float to, float time) => Add(go, time, () => {
        Vector3 from = go.transform.eulerAngles;
        float start = axis == 1 ? from.y : from.z;
        to = Closest(start, to);
        return t => {
            Vector3 e = go.transform.eulerAngles;
            float v = Lerp(start, to, t);
            go.transform.eulerAngles = new Vector3(e.x, axis == 1 ? v : e.y, axis == 2 ? v : e.z);
        };
    });

    // The target angle nearest the start, so a turn takes the short way round.
    static float Closest(float from, float to) {
        float d = to - from;
        d -= (float)Math.Round(d / 360) * 360;
        return from + d;
    }

    public static LTDescr rotateY(GameObject go, float to, float time) => RotateAxis(go, 1, to, time);
    public static LTDescr rotateZ(GameObject go, float to, float time) => RotateAxis(go, 2, to, time);

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, time, () => {
        Vector3 from = go.transform.localScale;
        return t => go.transform.localScale = Lerp(from, to, t);
    });

    public static LTDescr value(GameObject go, float from, float to, float time) {
        LTDescr d = null;
        d = Add(go, time, () => t => d.onUpdateFloat?.Invoke(Lerp(from, to, t)));
        return d;
    }

    public static LTDescr value(GameObject go, Color from, Color to, float time) {
        LTDescr d = null;
        d = Add(go, time, () => t => d.onUpdateColor?.Invoke(Color.Lerp(from, to, t)));
        return d;
    }

    public static void cancel(int uniqueId) => tweens.RemoveAll(d => d.uniqueId == uniqueId);
    public static void cancel(GameObject go) => tweens.RemoveAll(d => ReferenceEquals(d.gameObject, go));
}
