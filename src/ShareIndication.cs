/*
 * Drives the on-screen feedback for a share action. StartShare hides the controls and shows a
 * progress group. OnShareFinished then swaps to a success or failure sprite, and Update pulses
 * that sprite's alpha down and back up. When the pulses end, success notifies the receiver set by
 * Init, while failure restores the controls; both hide the cover and reset the sprites to opaque
 * white.
 */
using UnityEngine;

public class ShareIndication : MonoBehaviour
{
	// 1 + 1 = 2 times
	private const int REPEATS = 2;
	/// <summary>
	/// Alpha changes by this many units per second, so a fade from 1 to 0 takes about half a second
	/// and one pulse about a second.
	/// </summary>
	private const float ALPHA_SPEED = 2.0f;
	
	public GameObject Controlls;
	public GameObject ProgressGroup;
	
	public tk2dSprite Success;
	public tk2dSprite Failed;

	public TextMeshController StatusText;
	
	public GameObject CoverGameObject;
	
	private bool _isSuccessAnimation = false;
	private bool _isFailedAnimation = false;
	/// <summary>
	/// Shared by both animations: false while fading out, true while fading back in.
	/// </summary>
	private bool _addAlpha = false;

	/// <summary>
	/// Counts finished fade-ins; each repeat is one fade-out plus one fade-in, so with REPEATS at 2
	/// the sprite blinks twice.
	/// </summary>
	private int _animationCounter = 0;
	
	private IShareReciever _reciever;
	
	/// <summary>
	/// Must run before a successful share finishes, because OnSuccessAnimationFinished calls the
	/// receiver.
	/// </summary>
	public void Init(IShareReciever reciever)
	{
		_reciever = reciever;
	}
	
	public void StartShare()
	{
		StartShare(LangManager.GetText(LangElement.ShareProgressText));
	}
	
	public void StartShare(string statusText)
	{
		Debug.Log("start share");
		
		Controlls.SetActive(false);
		ProgressGroup.SetActive(true);
		
		if (CoverGameObject != null)
		{
			CoverGameObject.SetActive(true);
		}
		
		if (StatusText != null)
		{
			StatusText.Text = statusText;
			StatusText.Commit();
		}
	}
	
	public void OnShareFinished(bool result)
	{
		ProgressGroup.SetActive(false);
		
		if (result)
		{
			Success.gameObject.SetActive(true);
			Success.color = Color.white;
			
			_animationCounter = 0;
			
			_isSuccessAnimation = true;
			
			if (StatusText != null)
			{
				StatusText.Text = LangManager.GetText(LangElement.ShareSuccess);
				StatusText.Commit();
			}
		}
		else
		{
			Failed.gameObject.SetActive(true);
			Failed.color = Color.white;
			
			_animationCounter = 0;
			
			_isFailedAnimation = true;
			
			if (StatusText != null)
			{
				StatusText.Text = LangManager.GetText(LangElement.ShareFailed);
				StatusText.Commit();
			}
		}
	}
	
	private void Update()
	{
		SuccessAnimation();	
		FailedAnimation();
	}
	
	private void SuccessAnimation()
	{
		if (_isSuccessAnimation)
		{
			if (!_addAlpha)
			{
				if (Success.color.a > 0)
				{
					// This step can overshoot below zero; the next frame sees alpha at or below 0
					// and starts fading in, and the rise likewise overshoots past 1 before the
					// pulse is counted.
					Success.color -= new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
				}
				else
				{
					_addAlpha = true;
				}
			}
			else
			{
				if (Success.color.a < 1)
				{
					Success.color += new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
				}
				else
				{
					_animationCounter++;
					
					if (_animationCounter == REPEATS)
					{
						_isSuccessAnimation = false;
						
						OnSuccessAnimationFinished();
					}
					else
					{
						_addAlpha = false;						
					}
				}
			}
		}
	}
	
	private void FailedAnimation()
	{
		if (_isFailedAnimation)
		{
			if (!_addAlpha)
			{
				if (Failed.color.a > 0)
				{
					Failed.color -= new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
				}
				else
				{
					_addAlpha = true;
				}
			}
			else
			{
				if (Failed.color.a < 1)
				{
					Failed.color += new Color(0, 0, 0, ALPHA_SPEED) * Time.deltaTime;
				}
				else
				{
					_animationCounter++;
					
					if (_animationCounter == REPEATS)
					{
						_isFailedAnimation = false;
						
						OnFailedAnimationFinished();
					}
					else
					{
						_addAlpha = false;						
					}
				}
			}
		}
	}
	
	private void OnSuccessAnimationFinished()
	{
		_reciever.OnShareEnds();
		
		if (CoverGameObject != null)
		{
			CoverGameObject.SetActive(false);
		}
		
		ResetAnimation();
	}
	
	private void OnFailedAnimationFinished()
	{
		Failed.gameObject.SetActive(false);
		
		if (CoverGameObject != null)
		{
			CoverGameObject.SetActive(false);
		}
		
		Controlls.SetActive(true);
		
		ResetAnimation();
	}
	
	private void ResetAnimation()
	{
		_addAlpha = false;
		_animationCounter = 0;
		Success.color = Color.white;
		Failed.color = Color.white;
	}
}
