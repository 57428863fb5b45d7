// Stand-in for HOTween (HOTween.To, TweenParms, Tweener, EaseType, TweenDelegate). Tweens move the
// named public properties or fields of their target over frames, ticked in Update by a driver
// object the first To creates, then run OnComplete.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only the linear and sine eases exist in this stub, while HOTween's EaseType also has the
	/// quad, cubic, quart, quint, expo, circ, elastic, back and bounce families.
	/// </summary>
	public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseInOutSine }

	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.Linear;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}
	}

	public class Tweener
	{
		class Member
		{
			public PropertyInfo property;
			public FieldInfo fieldInfo;
			public object start, end;

			public Type type { get { return property != null ? property.PropertyType : fieldInfo.FieldType; } }
			public object Get(object target) { return property != null ? property.GetValue(target) : fieldInfo.GetValue(target); }
			public void Set(object target, object v) { if (property != null) property.SetValue(target, v); else fieldInfo.SetValue(target, v); }
		}

		readonly object mTarget;
		readonly float mDuration;
		readonly EaseType mEase;
		readonly TweenDelegate.TweenCallback mOnComplete;
		readonly List<Member> mMembers = new List<Member>();
		float mElapsed;

		public bool isComplete { get; private set; }

		internal Tweener(object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = duration;
			mEase = parms.easeType;
			mOnComplete = parms.onComplete;
			Type type = target.GetType();
			foreach (KeyValuePair<string, object> prop in parms.props)
			{
				Member m = new Member();
				m.property = type.GetProperty(prop.Key, BindingFlags.Public | BindingFlags.Instance);
				if (m.property == null) m.fieldInfo = type.GetField(prop.Key, BindingFlags.Public | BindingFlags.Instance);
				if (m.property == null && m.fieldInfo == null)
					throw new ArgumentException("HOTween: " + type.Name + " has no property " + prop.Key);
				m.start = m.Get(target);
				m.end = m.type == typeof(float) ? Convert.ToSingle(prop.Value) : prop.Value;
				mMembers.Add(m);
			}
		}

		public void Kill() { HOTween.Remove(this); }

		// Advances by dt; true once finished.
		internal bool Step(float dt)
		{
			UnityEngine.Object unityTarget = mTarget as UnityEngine.Object;
			if (!ReferenceEquals(unityTarget, null) && unityTarget == null) return true;
			mElapsed += dt;
			float t = mDuration > 0f ? Mathf.Clamp01(mElapsed / mDuration) : 1f;
			float e = Ease(t);
			foreach (Member m in mMembers)
				m.Set(mTarget, t >= 1f ? m.end : Lerp(m.start, m.end, e));
			if (t < 1f) return false;
			isComplete = true;
			if (mOnComplete != null) mOnComplete();
			return true;
		}

		float Ease(float t)
		{
			switch (mEase)
			{
				case EaseType.EaseInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
				case EaseType.EaseOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
				case EaseType.EaseInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
				default: return t;
			}
		}

		static object Lerp(object a, object b, float t)
		{
			if (a is float) return Mathf.Lerp((float)a, (float)b, t);
			if (a is Vector3) return Vector3.Lerp((Vector3)a, (Vector3)b, t);
			if (a is Vector2) return Vector2.Lerp((Vector2)a, (Vector2)b, t);
			if (a is Color) return Color.Lerp((Color)a, (Color)b, t);
			// Any other member type, int and Quaternion among them, keeps its start value and
			// takes the end value only at the last step in this stub, whereas HOTween interpolates
			// ints, quaternions and rects.
			return t >= 1f ? b : a;
		}
	}

	public static class HOTween
	{
		static readonly List<Tweener> sTweens = new List<Tweener>();
		static GameObject sDriver;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			if (sDriver == null)
			{
				// A new world (or the first tween): tweens of an earlier one are gone with it.
				sTweens.Clear();
				sDriver = new GameObject("HOTween");
				sDriver.AddComponent<HOTweenDriver>();
			}
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			sTweens.Add(tweener);
			return tweener;
		}

		internal static void Remove(Tweener tweener) { sTweens.Remove(tweener); }

		internal static void Tick(float dt)
		{
			foreach (Tweener tweener in sTweens.ToArray())
			{
				if (!sTweens.Contains(tweener)) continue;
				if (tweener.Step(dt)) sTweens.Remove(tweener);
			}
		}
	}

	public class HOTweenDriver : MonoBehaviour
	{
		void Update() { HOTween.Tick(Time.deltaTime); }
	}
}
