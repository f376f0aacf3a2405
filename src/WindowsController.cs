/*
 * Shows pop-up windows loaded from prefabs under Resources as a stack in which only the top window
 * is active. A shared shadow fades in behind the stack and fades out after the last window closes.
 * ShowWindow loads and instantiates the prefab for a type, hides the current top and pushes the
 * new window. OnWindowClose removes the window, reactivates the one below and unloads unused
 * assets. Update runs the shadow fade through colorState, which EnableShadow sets: 0 idle, 1
 * fading in, 2 fading out.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class WindowsController : MonoBehaviour 
{
	private const string PATH = "Windows/Goodies/"; 
	public WindowInfo[] Windows;
	public GameObject Shadow;

	private List<BaseWindow> _activeWindows;
	private Vector3 _windowPosition;

	public AudioClip WindowOpenClip;
	public AudioClip WindowCloseClip;
	public AudioSource MainAudioSoure;

	public WindowType LastWindow {get; private set;}

	private int colorState = 0;
	private Color shadowStartColor;
	public float ShowShadowSpeed = 28;
	private bool shadowEnabled;
	private int shadowEnabledCount;

	public void Start()
	{
		if(Shadow != null)
		{
			// Keeps the shadow's full tint, whose alpha is the target of every fade-in.
			shadowStartColor = Shadow.renderer.material.GetColor ("_TintColor");
		}
	}

	public void Awake()
	{
		_activeWindows = new List<BaseWindow>();
	}

	public void SetWindowPoint(Vector3 pos)
	{
		_windowPosition = pos;
		Shadow.transform.position = pos;
	}

	public BaseWindow ShowWindow(WindowType type)
	{
		LastWindow = type;
		string path = PATH + GetWindowPath(type);
		UnityEngine.Object obj = Resources.Load(path);

		// A type with no WindowInfo entry gives an empty path, so only PATH is loaded. A null
		// result is logged and returned to the caller.
		if(obj == null)
		{	
			Debug.LogError("Window not found at " + path);
			return null; 
		}

		GameObject window = (GameObject)Instantiate(obj);
		BaseWindow controller = window.GetComponent<BaseWindow>();
		controller.SetController(this, type);

		Transform t = controller.transform;
		t.position = _windowPosition - new Vector3(0,0,10);
		
		Animator anime = controller.GetComponent<Animator>();
		if(anime == null || !anime.enabled)
		{
			// The window goes 10 units lower on z than the window point. A window without an
			// enabled Animator is also moved 246 units down on y.
			t.position = _windowPosition - new Vector3(0,246,10);
		}

		EnableShadow(true);
		// The previous top is deactivated, not destroyed, and comes back when the new window
		// closes.
		if(_activeWindows.Count > 0)
		{
			_activeWindows[_activeWindows.Count-1].gameObject.SetActive(false);
		}
		_activeWindows.Add(controller);
		PlaySound(true);
		return controller;
	}

	public void OnWindowClose(BaseWindow window)
	{
		LastWindow = window.GetWindowType();
		// Removal matches by reference. The shadow fades out only once the stack is empty.
		_activeWindows.Remove(window);
		if(_activeWindows.Count > 0)
		{
			_activeWindows[_activeWindows.Count-1].gameObject.SetActive(true);
		}
		else
		{
			EnableShadow(false);
		}
		PlaySound(false);
		Resources.UnloadUnusedAssets();
	}	

	public void Update()
	{
		if(colorState > 0)
		{
			Color curColor = Shadow.renderer.material.GetColor ("_TintColor");
			if(colorState == 1)
			{
				// Alpha changes by ShowShadowSpeed per second. At the default 28, reaching an
				// alpha of 0.5 takes about 0.018 s.
				curColor.a += ShowShadowSpeed * Time.deltaTime;
				if(curColor.a >= shadowStartColor.a)
				{
					curColor.a = shadowStartColor.a;
					colorState = 0;
				}
			}
			else if(colorState == 2)
			{
				curColor.a -= ShowShadowSpeed * Time.deltaTime;
				if(curColor.a <= 0)
				{
					curColor.a = 0;
					colorState = 0;
					// The shadow object is switched off only after it has fully faded out.
					Shadow.SetActive(false);
				}
			}
			Shadow.renderer.material.SetColor ("_TintColor",curColor);
		}
	}

	public void EnableShadow(bool enable)
	{
		if(enable)
		{
			this.colorState = 1;
			// Fade-in starts from alpha 0 only if the shadow was hidden. If a fade-out was still
			// running, the fade-in continues from the current alpha.
			if(!Shadow.activeSelf)
			{
				Color startColor = shadowStartColor;
				startColor.a = 0f;
				Shadow.renderer.material.SetColor ("_TintColor", startColor);
				Shadow.SetActive(true);
			}
		}
		else
		{
			// If the shadow is already hidden, any fade is cancelled instead of starting a
			// fade-out.
			if(Shadow.activeSelf)
			{
				this.colorState = 2; 
			}
			else
			{
				this.colorState = 0;
			}
		}
	}

	private string GetWindowPath(WindowType type)
	{
		foreach(WindowInfo info in Windows)
		{
			if(info.Type == type)
			{
				return info.Path; 	
			}
		}
		return string.Empty;
	}

	public int WindowsCount()
	{
		if(_activeWindows != null)
		{
			return _activeWindows.Count; 
		}
		return 0;
	} 

	public void OnSceneChanged()
	{
		// Picks up an AudioSource from the new scene, then destroys every stacked window and fades
		// the shadow out.
		MainAudioSoure = FindObjectOfType(typeof(AudioSource)) as AudioSource;
		foreach(BaseWindow window in _activeWindows)
		{
			Destroy(window.gameObject);
		}

		_activeWindows.Clear();

		EnableShadow(false);
	}

	void PlaySound(bool open)
	{
		if((MainAudioSoure != null) && (UserDataHolder.Options.Sound))
		{
			if(open)
			{
				MainAudioSoure.PlayOneShot(WindowOpenClip);
			}
			else
			{
				MainAudioSoure.PlayOneShot(WindowCloseClip);
			}
		}
	}

	/// <summary>
	/// Linear search over the open windows, hidden ones included.
	/// </summary>
	public bool HasActiveWindow(WindowType type)
	{
		foreach(BaseWindow window in _activeWindows)
		{
			if(window.GetWindowType() == type)
			{
				return true;
			}
		} 
		return false;
	}
}

[Serializable]
public class WindowInfo
{
	public WindowType Type;
	public string Path;
} 
