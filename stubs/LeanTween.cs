// Stand-in for LeanTween, written from the game's calls: the tweens they start, their eases,
// delays, loops and completions. Tweens advance every frame on scaled time; a tween on a
// destroyed object stops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This stub knows only five ease types; the LeanTween library's LeanTweenType has many more, such
/// as easeInOutQuad and easeOutBack.
/// </summary>
public enum LeanTweenType { linear, easeInCubic, easeOutCubic, easeInCirc, easeOutCirc }

public class LTDescr
{
    internal UnityEngine.Object target;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal Action onComplete;
    internal LeanTweenType ease;
    internal float time, delay, passed;
    internal int legs = 1;
    internal bool pingPong, back;

    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setLoopClamp() { legs = -1; return this; }
    public LTDescr setLoopPingPong() { legs = -1; pingPong = true; return this; }
    /// <summary>
    /// The number of runs, -1 for ever; with ping-pong each way counts as one.
    /// </summary>
    public LTDescr setRepeat(int count) { legs = count; return this; }

    internal float Eased(float k)
    {
        switch (ease)
        {
            case LeanTweenType.easeInCubic: return k * k * k;
            case LeanTweenType.easeOutCubic: return 1 - (1 - k) * (1 - k) * (1 - k);
            case LeanTweenType.easeInCirc: return 1 - (float)Math.Sqrt(1 - k * k);
            case LeanTweenType.easeOutCirc: return (float)Math.Sqrt(1 - (k - 1) * (k - 1));
            default: return k;
        }
    }
}

public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(UnityEngine.Object target, float time, Func<Action<float>> begin)
    {
        LTDescr tween = new LTDescr { target = target, time = time, begin = begin };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr moveLocal(GameObject obj, Vector3 to, float time) =>
        Add(obj, time, () => { Vector3 from = obj.transform.localPosition; return k => obj.transform.localPosition = Vector3.LerpUnclamped(from, to, k); });

    public static LTDescr move(GameObject obj, Vector3 to, float time) =>
        Add(obj, time, () => { Vector3 from = obj.transform.position; return k => obj.transform.position = Vector3.LerpUnclamped(from, to, k); });

    public static LTDescr moveY(RectTransform rect, float to, float time) =>
        Add(rect, time, () => { Vector2 from = rect.anchoredPosition; return k => rect.anchoredPosition = new Vector2(from.x, from.y + (to - from.y) * k); });

    public static LTDescr scale(GameObject obj, Vector3 to, float time) =>
        Add(obj, time, () => { Vector3 from = obj.transform.localScale; return k => obj.transform.localScale = Vector3.LerpUnclamped(from, to, k); });

    public static LTDescr alpha(RectTransform rect, float to, float time) =>
        Add(rect, time, () =>
        {
            Image image = rect.GetComponent<Image>();
            float from = image.color.a;
            return k => image.color = new Color(image.color.r, image.color.g, image.color.b, from + (to - from) * k);
        });

    public static LTDescr alphaText(RectTransform rect, float to, float time) =>
        Add(rect, time, () =>
        {
            Text text = rect.GetComponent<Text>();
            float from = text.color.a;
            return k => text.color = new Color(text.color.r, text.color.g, text.color.b, from + (to - from) * k);
        });

    public static LTDescr delayedCall(float time, Action action) =>
        Add(null, time, () => k => { }).setOnComplete(action);

    /// <summary>
    /// In this stub tweens move only when Update is called from outside with a time step, whereas
    /// the library runs its tweens every frame from its own hidden object.
    /// </summary>
    internal static void Update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            if ((object)tween.target != null && tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            if (tween.delay > 0)
            {
                tween.delay -= deltaTime;
                continue;
            }
            tween.apply ??= tween.begin();
            tween.passed += deltaTime;
            float k = tween.time > 0 ? Mathf.Clamp01(tween.passed / tween.time) : 1;
            Engine.Guard(() => tween.apply(tween.Eased(tween.back ? 1 - k : k)));
            if (k < 1)
                continue;
            tween.passed = 0;
            tween.back = tween.pingPong && !tween.back;
            if (tween.legs > 0 && --tween.legs == 0)
            {
                tweens.Remove(tween);
                if (tween.onComplete != null)
                    Engine.Guard(tween.onComplete);
            }
        }
    }
}
