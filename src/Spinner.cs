using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The free-chips wheel. A spin picks the prize, turns the wheel for two seconds and then raises
/// OnFreeChipSpinComplete once.
/// </summary>
public class Spinner : MonoBehaviour {

	public GameObject mDialog;

	public static event Action<int> OnFreeChipSpinComplete;

	private bool mIsSpinning = false;

	public void show() {
		mDialog.SetActive(true);
	}

	public void hide() {
		mDialog.SetActive(false);
	}

	// sent by the wheel's button; a press during a spin is ignored
	public void onSpin() {
		if (!mIsSpinning) {
			mIsSpinning = true;
			StartCoroutine(spin(UnityEngine.Random.Range(Constants.MIN_BONUS_CREDITS, Constants.MAX_BONUS_CREDITS + 1)));
		}
	}

	IEnumerator spin(int chips) {
		// four turns about z in two seconds; halfAngle is half the turned angle, in radians
		for (float halfAngle = 0; halfAngle < 4 * Mathf.PI; halfAngle += 2 * Mathf.PI * Time.deltaTime) {
			transform.rotation = new Quaternion(0, 0, (float)Math.Sin(halfAngle), (float)Math.Cos(halfAngle));
			yield return null;
		}
		mIsSpinning = false;
		if (OnFreeChipSpinComplete != null) {
			OnFreeChipSpinComplete(chips);
		}
	}
}
