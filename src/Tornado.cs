using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The tornado bonus's animation. The field shuffles while it spins; the caller is told once both
/// the animation and the shuffle have finished.
/// </summary>
public class Tornado : MonoBehaviour
{
	private const float DURATION = 0.5f;

	// The spinning tornado; shown only while it spins.
	public GameObject Graphics;

	private Action _onDone;
	private bool _isAnimationEnded;
	private bool _isFieldMixed;

	public void Activate(Action onDone)
	{
		_onDone = onDone;
		_isAnimationEnded = false;
		_isFieldMixed = false;
		StartCoroutine(Spin());
	}

	public void ReportFieldMixed()
	{
		_isFieldMixed = true;
		TryFinish();
	}

	private IEnumerator Spin()
	{
		Graphics.SetActive(true);
		yield return new WaitForSeconds(DURATION);
		Graphics.SetActive(false);
		_isAnimationEnded = true;
		TryFinish();
	}

	private void TryFinish()
	{
		if (_isAnimationEnded && _isFieldMixed && _onDone != null)
		{
			Action callback = _onDone;
			_onDone = null;
			callback();
		}
	}
}
