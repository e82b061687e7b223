// Stand-in for NGUI's tweens TweenPosition and TweenTransform: they move the transform over their
// duration, one step each frame in Update.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	float mFactor;
	int mDirection;

	public void PlayForward()
	{
		mDirection = 1;
	}

	public void PlayReverse()
	{
		mDirection = -1;
	}

	void Update()
	{
		if (mDirection == 0) return;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + mDirection * Time.deltaTime / duration) : (mDirection > 0 ? 1f : 0f);
		transform.localPosition = Vector3.Lerp(from, to, mFactor);
		if (mFactor == 0f || mFactor == 1f) mDirection = 0;
	}
}

public class TweenTransform : MonoBehaviour
{
	public Transform to;
	public float duration;
	Vector3 mStart;
	float mElapsed;

	// Moves go from where it is now to the position of to.
	public static TweenTransform Begin(GameObject go, float duration, Transform to)
	{
		TweenTransform tween = go.GetComponent<TweenTransform>();
		if (tween == null) tween = go.AddComponent<TweenTransform>();
		tween.mStart = go.transform.position;
		tween.to = to;
		tween.duration = duration;
		tween.mElapsed = 0f;
		tween.enabled = true;
		if (duration <= 0f) tween.Update();
		return tween;
	}

	void Update()
	{
		if (to == null) { enabled = false; return; }
		mElapsed += Time.deltaTime;
		float f = duration > 0f ? Mathf.Clamp01(mElapsed / duration) : 1f;
		transform.position = Vector3.Lerp(mStart, to.position, f);
		if (f >= 1f) enabled = false;
	}
}
