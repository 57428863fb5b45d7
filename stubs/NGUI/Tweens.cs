// Stand-in for NGUI (tweens: UITweener, TweenAlpha, TweenScale, TweenPosition). An enabled tween
// moves its factor by the frame's delta time over `duration` in Update and applies from..to; a
// Once tween that reaches its end is disabled and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// This stub has only these four methods, while NGUI's Method also offers BounceIn and
	/// BounceOut.
	/// </summary>
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	void Update()
	{
		// RealTime.deltaTime in these stubs is Time.deltaTime, so either branch follows
		// Time.timeScale, unlike NGUI, where ignoreTimeScale makes the tween run on unscaled time.
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
			mFactor = Mathf.Clamp01(mFactor);
		}

		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: f = 1f - Mathf.Cos(f * Mathf.PI * 0.5f); break;
			case Method.EaseOut: f = Mathf.Sin(f * Mathf.PI * 0.5f); break;
			case Method.EaseInOut: f = (1f - Mathf.Cos(f * Mathf.PI)) * 0.5f; break;
		}
		// The eased factor goes straight to OnUpdate in this stub, whereas NGUI first passes it
		// through the tween's animationCurve, a field this stub lacks.
		OnUpdate(f, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// Back to the start of the current direction, applied at once.
	public void ResetToBeginning()
	{
		mFactor = mDirection > 0f ? 0f : 1f;
		Sample(mFactor, false);
	}

	// The tween of type T on go (added when missing), restarted forward as a Once tween.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.enabled = true;
		return comp;
	}

	protected void FinishAtOnce()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}

// Fades the widget (or else the panel) on its object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) return p.alpha;
			return mAlpha;
		}
		set
		{
			mAlpha = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.FinishAtOnce();
		return comp;
	}
}

// Scales its object's transform (local scale).
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		comp.FinishAtOnce();
		return comp;
	}
}

// Moves its object's transform (local position).
public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		comp.FinishAtOnce();
		return comp;
	}
}
