// Stand-in for LeanTween (Dented Pixel's tweening library, global namespace): LeanTween, LTDescr,
// LeanTweenType. A tween really moves its value or its target's transform over the engine's frame loop: a
// hidden "~LeanTween" object's Update steps every tween by the frame time, calls its start/update callbacks and,
// at its end, its complete callback. cancel stops a game object's tweens without calling them. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    /// <summary>
    /// The list grows without limit. LeanTween itself keeps a fixed pool, 400 tweens unless init
    /// sets another size, and logs an error when that pool is full.
    /// </summary>
    private static readonly List<LTDescr> sTweens = new List<LTDescr>();
    private static LeanTween sRunner;

    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null))
        {
            return;
        }
        for (int i = sTweens.Count - 1; i >= 0; i--)
        {
            if (ReferenceEquals(sTweens[i].mTarget, gameObject))
            {
                sTweens[i].mAlive = false;
                sTweens.RemoveAt(i);
            }
        }
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return add(gameObject, time, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), null, null);
    }

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
    {
        return add(gameObject, time, new Vector3(from.x, from.y, 0f), new Vector3(to.x, to.y, 0f), null, null);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return add(null, time, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), null, null);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform target = gameObject.transform;
        return add(gameObject, time, Vector3.zero, new Vector3(to, 0f, 0f),
                   () => new Vector3(target.position.x, 0f, 0f),
                   v => { Vector3 p = target.position; p.x = v.x; target.position = p; });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform target = gameObject.transform;
        return add(gameObject, time, Vector3.zero, new Vector3(to, 0f, 0f),
                   () => new Vector3(target.localPosition.y, 0f, 0f),
                   v => { Vector3 p = target.localPosition; p.y = v.x; target.localPosition = p; });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform target = gameObject.transform;
        return add(gameObject, time, Vector3.zero, to, () => target.localPosition, v => target.localPosition = v);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform target = gameObject.transform;
        return add(gameObject, time, Vector3.zero, to, () => target.localScale, v => target.localScale = v);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return add(null, 0f, Vector3.zero, Vector3.zero, null, null).setDelay(delayTime).setOnComplete(callback);
    }

    // pFrom is read from the target when the tween starts if pGetFrom is given; pApply sets the target.
    private static LTDescr add(GameObject pTarget, float pTime, Vector3 pFrom, Vector3 pTo, Func<Vector3> pGetFrom, Action<Vector3> pApply)
    {
        if (sRunner == null)
        {
            // No runner, or it went with the run (Player.Reset): the tweens left have nothing to step them.
            sTweens.Clear();
            // LeanTween's own init hands its runner to DontDestroyOnLoad, but this stub does not.
            sRunner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        LTDescr tween = new LTDescr(pTarget, pTime, pFrom, pTo, pGetFrom, pApply);
        sTweens.Add(tween);
        return tween;
    }

    internal static void remove(LTDescr pTween)
    {
        pTween.mAlive = false;
        sTweens.Remove(pTween);
    }

    private void Update()
    {
        foreach (LTDescr tween in sTweens.ToArray())
        {
            if (tween.mAlive)
            {
                tween.step();
            }
        }
    }
}

/// <summary>
/// There are only three easing curves here. LeanTween's own LeanTweenType has many more, such as
/// easeInQuad, easeOutBack and punch.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInCirc
}

public class LTDescr
{
    internal readonly GameObject mTarget;
    internal bool mAlive = true;
    private readonly bool mHasTarget;
    private readonly float mTime;
    private readonly Vector3 mTo;
    private readonly Func<Vector3> mGetFrom;
    private readonly Action<Vector3> mApply;
    private Vector3 mFrom;
    private float mDelay;
    private float mPassed;
    private bool mStarted;
    private bool mIgnoreTimeScale;
    private LeanTweenType mEase = LeanTweenType.linear;
    private Action mOnStart;
    private Action<float> mOnUpdateFloat;
    private Action<Vector2> mOnUpdateVector2;
    private Action mOnComplete;

    internal LTDescr(GameObject pTarget, float pTime, Vector3 pFrom, Vector3 pTo, Func<Vector3> pGetFrom, Action<Vector3> pApply)
    {
        mTarget = pTarget;
        mHasTarget = !ReferenceEquals(pTarget, null);
        mTime = pTime;
        mFrom = pFrom;
        mTo = pTo;
        mGetFrom = pGetFrom;
        mApply = pApply;
    }

    public LTDescr setOnStart(Action onStart)
    {
        mOnStart = onStart;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        mOnUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector2> onUpdate)
    {
        mOnUpdateVector2 = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        mOnComplete = onComplete;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        mEase = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        mDelay = delay;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        mIgnoreTimeScale = useUnScaledTime;
        return this;
    }

    internal void step()
    {
        if (mHasTarget && mTarget == null)
        {
            // The target was destroyed: the tween dies with it.
            LeanTween.remove(this);
            return;
        }
        float delta = mIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mDelay -= delta;
            if (mDelay > 0f)
            {
                return;
            }
            delta = -mDelay;
            mStarted = true;
            if (mGetFrom != null)
            {
                mFrom = mGetFrom();
            }
            mOnStart?.Invoke();
            if (!mAlive)
            {
                return;
            }
        }
        mPassed += delta;
        float ratio = mTime > 0f ? Math.Min(mPassed / mTime, 1f) : 1f;
        Vector3 current = mFrom + (mTo - mFrom) * ease(ratio);
        mApply?.Invoke(current);
        mOnUpdateFloat?.Invoke(current.x);
        mOnUpdateVector2?.Invoke(new Vector2(current.x, current.y));
        if (ratio >= 1f && mAlive)
        {
            LeanTween.remove(this);
            mOnComplete?.Invoke();
        }
    }

    private float ease(float pRatio)
    {
        switch (mEase)
        {
            case LeanTweenType.easeOutQuad:
                return pRatio * (2f - pRatio);
            case LeanTweenType.easeInCirc:
                return 1f - (float)Math.Sqrt(1f - pRatio * pRatio);
            default:
                return pRatio;
        }
    }
}
