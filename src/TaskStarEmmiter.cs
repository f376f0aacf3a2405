/*
 * Spawns starsCount stars at the emission point, one every timeDelta seconds but never faster than
 * one per 0.2 seconds, and gives each the target position and this emitter. TaskController hears
 * of each spawn and removal. ReportStarFinished decrements the counter set by StartEmmision and
 * runs the callback the first time it reaches zero; _isEnded keeps it from running again.
 */
using UnityEngine;
using System.Collections;
using System;

public class TaskStarEmmiter : MonoBehaviour
{
	const float FLY_TIME = 2.0f;

	public TaskController TaskController;

	public GameObject StarPrefab;
	public Transform EmmisionPoint;
	public Transform TargetPoint;

	Action _callback;

	bool _isEnded = false;
	int _starsCounter;


	public void StartEmmision(int starsConut, float timeDelta, Action callback)
	{
		_callback = callback;
		_starsCounter = starsConut;

		StartCoroutine(EmmitStars(starsConut, timeDelta));

	}

	IEnumerator EmmitStars(int starsCount, float timeDelta)
	{

		for (int i=0; i<starsCount; i++)
		{

			GameObject tmpGO = (GameObject)Instantiate(StarPrefab, EmmisionPoint.position, Quaternion.identity);
			var star = tmpGO.GetComponent<EmmitedStar>();

			star.Init(TargetPoint.position, this);
			TaskController.ReportStarEmmited();

			if (timeDelta > 0.2f)
				yield return new WaitForSeconds(timeDelta);
			else
				yield return new WaitForSeconds(0.2f);

		}

	}

	public void ReportStarFinished()
	{
		TaskController.ReportStarDeleted();
		_starsCounter --;
		if (_starsCounter == 0 && !_isEnded)
		{
			_callback();
			_isEnded = true;
		}
		SoundManager.PlaySound(SoundType.Star);
	}

}
