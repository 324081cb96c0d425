// Stand-in for the tween library: move, scale and value tweens with easing curves, advanced every
// frame by Time.deltaTime from a hidden object that survives scene loads. Our own code, written
// from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens live in one static list that a hidden runner advances every frame by Time.deltaTime; the
/// runner is created with the first tween and kept across scene loads. Each tween captures its
/// start value when made and eases the clamped fraction of time passed. It ends at fraction 1, and
/// its completion callback runs then only if its target still exists.
/// </summary>
public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInBack, easeOutBack, easeOutBounce, easeOutElastic }

public class LTDescr
{
	internal GameObject target;
	internal float duration, passed;
	internal Action<float> apply;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

	internal static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeOutQuad: return t * (2 - t);
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: { float u = 1 - t; return 1 - u * u * u; }
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
			case LeanTweenType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1) * t - s); }
			case LeanTweenType.easeOutBack: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
			case LeanTweenType.easeOutBounce:
				{
					// Four parabolic arcs of falling height that meet 1 at their ends.
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
				}
			case LeanTweenType.easeOutElastic:
				// A damped sine that overshoots and settles on 1.
				return t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
			default: return t;
		}
	}

	internal bool Advance(float dt)
	{
		if (target == null) return true;
		passed += dt;
		float t = duration <= 0 ? 1 : Mathf.Clamp01(passed / duration);
		apply(t >= 1 ? 1 : Ease(ease, t));
		return t >= 1;
	}
}

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;

	static LTDescr Add(GameObject target, float time, Action<float> apply)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			go.hideFlags = HideFlags.HideAndDontSave;
			runner = go.AddComponent<LeanTween>();
			DontDestroyOnLoad(go);
			tweens.Clear();
		}
		LTDescr d = new LTDescr { target = target, duration = time, apply = apply };
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (!d.Advance(Time.deltaTime)) continue;
			tweens.Remove(d);
			if (d.target != null && d.onComplete != null) d.onComplete();
		}
	}

	public static LTDescr move(GameObject go, Vector3 to, float time)
	{
		Transform tf = go.transform; Vector3 from = tf.position;
		return Add(go, time, e => tf.position = from + (to - from) * e);
	}

	public static LTDescr move(RectTransform rt, Vector3 to, float time)
	{
		Vector3 from = rt.anchoredPosition3D;
		return Add(rt.gameObject, time, e => rt.anchoredPosition3D = from + (to - from) * e);
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		Transform tf = go.transform; Vector3 from = tf.localScale;
		return Add(go, time, e => tf.localScale = from + (to - from) * e);
	}

	public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
	{
		return Add(go, time, e => callback(from + (to - from) * e));
	}

	public static LTDescr value(GameObject go, Action<Vector2> callback, Vector2 from, Vector2 to, float time)
	{
		return Add(go, time, e => callback(from + (to - from) * e));
	}

	public static void cancelAll() { tweens.Clear(); }
}
