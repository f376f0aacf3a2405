/*
 * Plays a star-reward animation. StartAnimation lights one glow per earned star, stores the
 * callback and sets the animator's activated flag. EmmitPartcles and ActivateStar reveal each
 * star, and OnAimationEnds runs the stored callback.
 */
using System;
using UnityEngine;

public class WindowStarAnimationController : MonoBehaviour
{
    const string ACTIVATED = "activated";

    public ParticleSystem[] ParicleSystems;
    private Action _callback;
    public GameObject[] Glows;
    public Animator MainAnimator;
    public GameObject[] Stars;

    private int _totalStars = 0;

    void Start()
    {
    }

    public void StartAnimation(int stars, Action callback)
    {
        // With zero stars the callback runs at once and is not stored.
        if (stars == 0)
        {
            callback();
            return;
        }

        _callback = callback;
        _totalStars = stars;

        for (int i = 0; i < Glows.Length; i++)
        {
            if (i < stars)
            {
                Glows[i].SetActive(true);
            }
            else
            {
                Glows[i].SetActive(false);
            }
        }
        MainAnimator.SetBool(ACTIVATED, true);
    }

    public void EmmitPartcles(int i)
    {
        ParicleSystems[i].Emit(100);

        ActivateStar(i);
    }

    public void ActivateStar(int i)
    {
        // Stars beyond the earned count stay hidden, though EmmitPartcles still emits 100
        // particles for them.
        if(i < Stars.Length && i < _totalStars)
        {
            Stars[i].SetActive(true);
        }
    }

    public void OnAimationEnds()
    {
        if (_callback != null)
        {
            _callback();
        }
    }
}
