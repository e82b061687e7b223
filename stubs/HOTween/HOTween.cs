// Stand-in for the HOTween tween engine (Holoville.HOTween): HOTween.To moves a property of the
// target (float or Vector3, e.g. Transform.position) to its end value over the duration, stepped
// after each frame's Updates, then sends the OnComplete message.
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only four of HOTween's ease types are defined here; the library also has cubic, sine,
	/// elastic, bounce and other curves.
	/// </summary>
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad }

	public class TweenParms
	{
		internal List<PropertyPlug> props = new List<PropertyPlug>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal GameObject completeTarget;
		internal string completeMethod;
		internal object completeParam;
		internal SendMessageOptions completeOptions;

		public TweenParms Prop(string propName, object endValue)
		{
			props.Add(new PropertyPlug(propName, endValue));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		// -1 loops for ever; each loop restarts from the start value.
		public TweenParms Loops(int count)
		{
			loops = count;
			return this;
		}

		public TweenParms OnComplete(GameObject target, string methodName, object param = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			completeTarget = target;
			completeMethod = methodName;
			completeParam = param;
			completeOptions = options;
			return this;
		}
	}

	public class Tweener
	{
		readonly object mTarget;
		readonly float mDuration;
		readonly TweenParms mParms;
		float mElapsed;
		int mLoopsDone;
		bool mStarted;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = duration;
			mParms = parms;
		}

		// Destroyed targets compare equal to null.
		bool targetGone { get { UnityEngine.Object o = mTarget as UnityEngine.Object; return mTarget == null || (o is UnityEngine.Object && o == null); } }

		// One step; false once the tween is over or its target is gone.
		internal bool Step(float deltaTime)
		{
			if (targetGone) return false;
			if (!mStarted)
			{
				foreach (PropertyPlug p in mParms.props) p.Start(mTarget);
				mStarted = true;
			}
			mElapsed += deltaTime;
			if (mDuration > 0f && mElapsed < mDuration)
			{
				float f = Easing.Apply(mParms.ease, mElapsed / mDuration);
				foreach (PropertyPlug p in mParms.props) p.Set(mTarget, f);
				return true;
			}
			foreach (PropertyPlug p in mParms.props) p.Set(mTarget, 1f);
			mLoopsDone++;
			if (mParms.loops < 0 || mLoopsDone < mParms.loops)
			{
				mElapsed = 0f;
				return true;
			}
			if (mParms.completeTarget != null)
				mParms.completeTarget.SendMessage(mParms.completeMethod, mParms.completeParam, mParms.completeOptions);
			return false;
		}
	}

	public static class HOTween
	{
		static readonly List<Tweener> sTweens = new List<Tweener>();
		static bool sInitialized;

		/// <summary>
		/// All three arguments are ignored and no manager GameObject is created, unlike HOTween;
		/// the first call only hooks the per-frame update.
		/// </summary>
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowEditorCallbacks)
		{
			if (sInitialized) return;
			sInitialized = true;
			Engine.AfterUpdate += update;
		}

		public static Tweener To(object target, float duration, string propName, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue));
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Init(false, false, false);
			Tweener tween = new Tweener(target, duration, parms);
			sTweens.Add(tween);
			return tween;
		}

		static void update()
		{
			foreach (Tweener tween in sTweens.ToArray())
				if (!tween.Step(Time.deltaTime)) sTweens.Remove(tween);
		}
	}
}

namespace Holoville.HOTween.Core
{
	// The ease curves: time fraction 0..1 to progress fraction 0..1.
	public static class Easing
	{
		public static float Apply(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return t * (2f - t);
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				default: return t;
			}
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	// Tweens one property or field (float or Vector3) of a target by reflection.
	public class PropertyPlug
	{
		readonly string mName;
		readonly object mEnd;
		object mStart;

		public PropertyPlug(string name, object endValue)
		{
			mName = name;
			mEnd = endValue;
		}

		public void Start(object target)
		{
			System.Reflection.PropertyInfo prop = target.GetType().GetProperty(mName);
			mStart = prop != null ? prop.GetValue(target) : target.GetType().GetField(mName).GetValue(target);
		}

		public void Set(object target, float f)
		{
			object value = f >= 1f ? mEnd
				: mEnd is Vector3 ? (object)((Vector3)mStart + ((Vector3)mEnd - (Vector3)mStart) * f)
				: Convert.ToSingle(mStart) + (Convert.ToSingle(mEnd) - Convert.ToSingle(mStart)) * f;
			System.Reflection.PropertyInfo prop = target.GetType().GetProperty(mName);
			if (prop != null) prop.SetValue(target, value);
			else target.GetType().GetField(mName).SetValue(target, value);
		}
	}
}
