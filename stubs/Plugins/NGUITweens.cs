// Replaces the NGUI tweens the scripts use: UITweener and TweenPosition, TweenScale, TweenRotation,
// TweenColor. A tween moves one value of its object from where Begin found it to the target over
// `duration` seconds of unscaled time (the change of Time.realtimeSinceStartup between frames, so
// tweens run while timeScale is 0), eased by `method`; `style` plays it Once (then the tween
// disables itself), in a Loop, or PingPong back and forth. A disabled tween stands still, as the
// engine does not call its Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;

	// Time played since the start, in durations (PingPong counts there and back as 2).
	float mPlayed;
	float mLastRealtime;

	protected void OnEnable()
	{
		// Time spent disabled does not count.
		mLastRealtime = Time.realtimeSinceStartup;
	}

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = now - mLastRealtime;
		mLastRealtime = now;
		if (delta < 0f) delta = 0f;

		mPlayed += duration > 0f ? delta / duration : 1f;
		float t;
		if (style == Style.Once)
		{
			t = mPlayed >= 1f ? 1f : mPlayed;
		}
		else if (style == Style.Loop)
		{
			mPlayed %= 1f;
			t = mPlayed;
		}
		else
		{
			mPlayed %= 2f;
			t = mPlayed <= 1f ? mPlayed : 2f - mPlayed;
		}
		Apply(Ease(t));
		if (style == Style.Once && mPlayed >= 1f) enabled = false;
	}

	float Ease(float t)
	{
		switch (method)
		{
			case Method.EaseIn: return t * t;
			case Method.EaseOut: return 1f - (1f - t) * (1f - t);
			case Method.EaseInOut: return t * t * (3f - 2f * t);
			default: return t;
		}
	}

	/// <summary>Sets the tweened value at eased progress t (0 = start value, 1 = target).</summary>
	protected abstract void Apply(float t);

	/// <summary>The tween of type T on the object (added if missing), restarted and enabled;
	/// the caller then sets its start and target values.</summary>
	internal static T Restart<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.mPlayed = 0f;
		tween.mLastRealtime = Time.realtimeSinceStartup;
		tween.enabled = true;
		return tween;
	}
}

/// <summary>Tweens the object's localPosition.</summary>
public class TweenPosition : UITweener
{
	Vector3 mFrom;
	Vector3 mTo;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Restart<TweenPosition>(go, duration);
		tween.mFrom = go.transform.localPosition;
		tween.mTo = pos;
		return tween;
	}

	protected override void Apply(float t)
	{
		transform.localPosition = mFrom + (mTo - mFrom) * t;
	}
}

/// <summary>Tweens the object's localScale.</summary>
public class TweenScale : UITweener
{
	Vector3 mFrom;
	Vector3 mTo;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Restart<TweenScale>(go, duration);
		tween.mFrom = go.transform.localScale;
		tween.mTo = scale;
		return tween;
	}

	protected override void Apply(float t)
	{
		transform.localScale = mFrom + (mTo - mFrom) * t;
	}
}

/// <summary>Tweens the object's localRotation.</summary>
public class TweenRotation : UITweener
{
	Quaternion mFrom;
	Quaternion mTo;

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tween = Restart<TweenRotation>(go, duration);
		tween.mFrom = go.transform.localRotation;
		tween.mTo = rot;
		return tween;
	}

	protected override void Apply(float t)
	{
		transform.localRotation = Quaternion.Lerp(mFrom, mTo, t);
	}
}

/// <summary>Tweens the colour of the object's widget or, without one, of its renderer's material.</summary>
public class TweenColor : UITweener
{
	Color mFrom;
	Color mTo;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Restart<TweenColor>(go, duration);
		tween.mFrom = tween.current;
		tween.mTo = color;
		return tween;
	}

	Color current
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) return widget.color;
			Renderer r = renderer;
			return r != null ? r.material.color : Color.white;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) widget.color = value;
			else if (renderer != null) renderer.material.color = value;
		}
	}

	protected override void Apply(float t)
	{
		current = new Color(mFrom.r + (mTo.r - mFrom.r) * t, mFrom.g + (mTo.g - mFrom.g) * t,
			mFrom.b + (mTo.b - mFrom.b) * t, mFrom.a + (mTo.a - mFrom.a) * t);
	}
}
