// Stand-in for LeanTween (tweening package): LeanTween.alpha on a RectTransform, which fades the
// Image on that object, and LTDescr.setOnComplete. Tweens run in scaled time from a runner
// component on a hidden GameObject kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts tweens.
/// </summary>
public static class LeanTween
{
    private static LeanTweenRunner runner;

    /// <summary>
    /// Fades the alpha of the Image on rectTransform's object from its current value to `to`
    /// over `time` seconds of scaled time. An object without an Image just waits out the time.
    /// </summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        if (rectTransform == null)
        {
            throw new ArgumentNullException(nameof(rectTransform));
        }
        LTDescr descr = new LTDescr(rectTransform, rectTransform.GetComponent<Image>(), to, time);
        Runner().Add(descr);
        return descr;
    }

    /// <summary>The runner, created on first use and again if it was destroyed.</summary>
    private static LeanTweenRunner Runner()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        return runner;
    }
}

/// <summary>
/// One running tween: its target, the alpha it moves to, its duration and what runs at its end.
/// </summary>
public class LTDescr
{
    /// <summary>Finishing allows this much rounding in the summed frame steps.</summary>
    private const float Epsilon = 1e-5f;

    private readonly RectTransform target;
    private readonly Image image;
    private readonly float to;
    private readonly float time;
    private readonly float from;
    private float elapsed;
    private Action onComplete;

    internal LTDescr(RectTransform target, Image image, float to, float time)
    {
        this.target = target;
        this.image = image;
        this.to = to;
        this.time = time;
        from = image != null ? image.color.a : to;
    }

    /// <summary>Runs action once, when the tween ends.</summary>
    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    /// <summary>True while the tweened object exists.</summary>
    internal bool Alive
    {
        get { return target != null; }
    }

    /// <summary>
    /// Advances the tween by dt seconds and sets the alpha; true when the end is reached.
    /// </summary>
    internal bool Step(float dt)
    {
        elapsed += dt;
        bool done = time <= 0f || elapsed >= time - Epsilon;
        float t = done ? 1f : elapsed / time;
        if (image != null)
        {
            Color c = image.color;
            c.a = from + (to - from) * t;
            image.color = c;
        }
        return done;
    }

    /// <summary>Runs the completion action, if any.</summary>
    internal void Complete()
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }
}

/// <summary>
/// Steps every running tween once a frame with the scaled frame time.
/// </summary>
public class LeanTweenRunner : MonoBehaviour
{
    private readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>Adds a tween; it first moves on the runner's next Update.</summary>
    internal void Add(LTDescr descr)
    {
        tweens.Add(descr);
    }

    private void Update()
    {
        if (tweens.Count == 0)
        {
            return;
        }
        // Tweens started by a completion callback wait for the next frame.
        List<LTDescr> current = new List<LTDescr>(tweens);
        float dt = Time.deltaTime;
        foreach (LTDescr descr in current)
        {
            if (!descr.Alive)
            {
                // Its object was destroyed: the tween ends without its completion action.
                tweens.Remove(descr);
            }
            else if (descr.Step(dt))
            {
                tweens.Remove(descr);
                descr.Complete();
            }
        }
    }
}
