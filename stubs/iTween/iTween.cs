// Stand-in for the iTween tween plug-in, not the real plug-in: a component on the tweened object
// moves, scales, rotates or shakes it over time with an ease, and sends the end method.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum PARAM_LIST
    {
        IS_LOCAL,
        X,
        Y,
        Z,
        TIME,
        DELAY,
        EASE_TYPE,
        LOOP_TYPE,
        CALL_END_METHOD,
        CALL_END_METHOD_TARGET
    }

    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeInQuad,
        easeOutBack,
        easeOutBounce,
        easeInOutSine
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private enum Kind
    {
        Move,
        Path,
        Scale,
        Rotate,
        Shake
    }

    private static readonly string[] paramNames = { "islocal", "x", "y", "z", "time", "delay", "easetype", "looptype", "oncomplete", "oncompletetarget" };

    private class Tween
    {
        public Kind kind;
        public Hashtable args;
        public bool isLocal;
        public bool running;
        public bool captured;
        public float delay;
        public float delayLeft;
        public float time;
        public float elapsed;
        public Vector3 from;
        public Vector3 to;
        public Vector3[] path;
        public EaseType ease;
        public LoopType loop;
        public string endMethod;
        public GameObject endTarget;
    }

    private readonly List<Tween> tweens = new List<Tween>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd last item is dropped here; the real iTween logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string key = args[i] is PARAM_LIST param ? paramNames[(int)param] : (string)args[i];
            hash[key] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Add(target, args.ContainsKey("path") ? Kind.Path : Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Add(target, Kind.Scale, args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Add(target, Kind.Rotate, args);
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        Add(target, Kind.Shake, args);
    }

    public static void Stop(GameObject target)
    {
        iTween tweener = target.GetComponent<iTween>();
        if (tweener != null)
        {
            // Only empties the list; the real iTween destroys its tween components.
            tweener.tweens.Clear();
        }
    }

    private static void Add(GameObject target, Kind kind, Hashtable args)
    {
        // One component holds every tween of the object; the real iTween adds a component for each
        // tween.
        iTween tweener = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        float delay = Number(args, "delay", 0f);
        // With no easetype this stub goes linear; the real iTween defaults to easeOutExpo.
        tweener.tweens.Add(new Tween
        {
            kind = kind,
            args = args,
            isLocal = args.ContainsKey("islocal") && (bool)args["islocal"],
            delay = delay,
            delayLeft = delay,
            time = Number(args, "time", 1f),
            ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear,
            loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none,
            path = args["path"] as Vector3[],
            endMethod = args["oncomplete"] as string,
            endTarget = args["oncompletetarget"] as GameObject ?? target
        });
    }

    private static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    // The given axes replace those of the basis.
    private static Vector3 Axes(Hashtable args, Vector3 basis)
    {
        return new Vector3(Number(args, "x", basis.x), Number(args, "y", basis.y), Number(args, "z", basis.z));
    }

    private void Update()
    {
        foreach (Tween tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            if (!tween.running)
            {
                tween.delayLeft -= Time.deltaTime;
                if (tween.delayLeft > 0f)
                {
                    continue;
                }
                tween.running = true;
                tween.elapsed = 0f;
                if (!tween.captured)
                {
                    Capture(tween);
                }
            }
            tween.elapsed += Time.deltaTime;
            float percent = tween.time <= 0f ? 1f : Math.Min(1f, tween.elapsed / tween.time);
            Apply(tween, percent >= 1f ? 1f : Ease(tween.ease, percent));
            if (percent >= 1f)
            {
                End(tween);
            }
        }
    }

    // The start value is taken when the first delay is over, and kept for the loops that follow.
    private void Capture(Tween tween)
    {
        tween.captured = true;
        switch (tween.kind)
        {
            case Kind.Move:
                tween.from = tween.isLocal ? transform.localPosition : transform.position;
                // Only "position" is read here, so a move given just x, y or z fails; the real
                // iTween also takes the axes.
                tween.to = (Vector3)tween.args["position"];
                break;
            case Kind.Scale:
                tween.from = transform.localScale;
                tween.to = Axes(tween.args, tween.from);
                break;
            case Kind.Rotate:
                tween.from = transform.localEulerAngles;
                tween.to = Axes(tween.args, tween.from);
                break;
            case Kind.Shake:
                tween.from = transform.localEulerAngles;
                tween.to = Axes(tween.args, Vector3.zero);
                break;
        }
    }

    private void End(Tween tween)
    {
        if (tween.endMethod != null)
        {
            tween.endTarget.SendMessage(tween.endMethod);
        }
        if (tween.loop == LoopType.none)
        {
            tweens.Remove(tween);
            return;
        }
        if (tween.loop == LoopType.pingPong)
        {
            Vector3 swap = tween.from;
            tween.from = tween.to;
            tween.to = swap;
            if (tween.path != null)
            {
                Array.Reverse(tween.path);
            }
        }
        tween.running = false;
        tween.delayLeft = tween.delay;
    }

    private void Apply(Tween tween, float k)
    {
        switch (tween.kind)
        {
            case Kind.Move:
                if (tween.isLocal)
                {
                    transform.localPosition = Lerp(tween.from, tween.to, k);
                }
                else
                {
                    transform.position = Lerp(tween.from, tween.to, k);
                }
                break;
            case Kind.Path:
                transform.position = PathPoint(tween.path, k);
                break;
            case Kind.Scale:
                transform.localScale = Lerp(tween.from, tween.to, k);
                break;
            case Kind.Rotate:
                transform.localEulerAngles = Lerp(tween.from, tween.to, k);
                break;
            case Kind.Shake:
                // 揺れは時間とともに小さくなり、最後は元の角度に戻る
                float power = k >= 1f ? 0f : 1f - k;
                transform.localEulerAngles = tween.from + new Vector3(
                    tween.to.x * UnityEngine.Random.Range(-1f, 1f),
                    tween.to.y * UnityEngine.Random.Range(-1f, 1f),
                    tween.to.z * UnityEngine.Random.Range(-1f, 1f)) * power;
                break;
        }
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float k)
    {
        return a + (b - a) * k;
    }

    // A point along the nodes, each stretch between two nodes taking an equal share.
    private static Vector3 PathPoint(Vector3[] path, float k)
    {
        if (path.Length == 1)
        {
            return path[0];
        }
        float scaled = Math.Max(0f, Math.Min(1f, k)) * (path.Length - 1);
        int index = Math.Min((int)scaled, path.Length - 2);
        return Lerp(path[index], path[index + 1], scaled - index);
    }

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return t * (2f - t);
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f)
                {
                    return 7.5625f * t * t;
                }
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            case EaseType.easeInOutSine:
                return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
            default:
                return t;
        }
    }
}
