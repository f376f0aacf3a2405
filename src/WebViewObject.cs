/*
 * Wraps an Android web view created through a Java launcher object, used to show a page and hand
 * one string result back. Init(callback) stores the callback, sizes the close button and creates
 * the Java object, except in the Windows editor. The token, redirect, cancel and error handlers
 * pass a string or null to the callback and then destroy this object, and OnDestroy hides and
 * disposes the Java view. OnGUI draws a full-width close button along the bottom while visible,
 * and in the editor adds a text box for typing a token by hand.
 */
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private const string BUTTON_IMAGE_PATH = "Integration/EXIT_web";

    /// <summary>
    /// Height of the close button and the unit for the editor layout. For example, a screen 1080
    /// wide gives 120 pixels.
    /// </summary>
    private int _buttonSize;
    private Action<String> _callback;
    /// <summary>
    /// Font size is fixed at 4% of the screen height when the object is created. For example, a
    /// height of 1920 gives 76.
    /// </summary>
    private int _fontSize = (int)(Screen.height * 0.04f);
    public Texture2D ButtonExit;
    private string _tokenString = "Enter Token";
    private bool visibility;
    private Action _resetCookiesCallback;

    /// <summary>
    /// Stays null in the Windows editor or before Init. Each method that calls into it checks for
    /// null first and then does nothing.
    /// </summary>
    private AndroidJavaObject webView;

    public static string ExitButtonLabel = "Close";


    public void Init()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }

        webView = new AndroidJavaObject("com.brileren.customwebview.WebViewLauncher");
      
    }

    /// <summary>
    /// Must run before any result handler, since _callback is invoked without a null check.
    /// </summary>
    public void Init(Action<String> callback)
    {
        _buttonSize = Screen.width/9;
        this._callback = callback;
            Init();
        ButtonExit = (Texture2D)Resources.Load(BUTTON_IMAGE_PATH);

    }

    public void CloseWebView()
    {
        Destroy(gameObject);
    }

    public void GetTokenCallback(String acessTokenString)
    {
        // Like every result handler here, this calls the callback first and then destroys the
        // object.
        _callback(acessTokenString);
        CloseWebView();
    }

    public void RedirectCallback(String result)
    {
        _callback(result);
        CloseWebView();
    }

    public void CancelCallback()
    {
        // Null tells the callback there is no result.
        _callback(null);
        CloseWebView();
    }

    public void ErrorCallback(String errorText)
    {
        Debug.LogError("Error from webView: " + errorText);
        _callback(null);
        CloseWebView();
    }

    void OnDestroy()
    {
        if (webView == null)
        {
            return;
        }

        webView.Call("SetVisibility", false);
        webView.Dispose();
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        if (webView == null)
        {
            return;
        }

        webView.Call("SetMargins", left, top, right, bottom);
    }

    public void ResetCookies(Action callback)
    {
        // The callback is stored before the null check, for later use by ResetCookiesCallback.
        _resetCookiesCallback = callback;

        if (webView == null)
        {
            return;
        }

        webView.Call("ClearCookies");
    }

        public void ResetCookiesCallback(String message)
    {
        // Destroy is deferred to the end of the frame, so the stored callback below still runs.
        Destroy(gameObject);

        if (_resetCookiesCallback != null)
        {
            _resetCookiesCallback();
        }
    }

    public void SetRequestType(SocialNetworkType type, SocialNetworkRequset req)
    {

    }

    public void SetVisibility(bool v)
    {
        // The flag is stored even without a web view, so the close button in OnGUI follows it in
        // the editor as well.
        visibility = v;
        if (webView == null)
        {
            return;
        }

        webView.Call("SetVisibility", v);
    }

    public void LoadURL(string url)
    {
     
        if (webView == null)
        {
            return;
        }

        webView.Call("StartWebView", url);
    }

   

    public void LoadURLRedirect(String redirectUrl , String url)
    {
     

        if (webView != null)
        {
            // The Java method takes the page URL first and the redirect URL second, the reverse of
            // this method's parameter order.
            webView.Call("StartWebViewhRedirectUrl", url, redirectUrl);
        }
    }

    public void EvaluateJS(string js)
    {
  
        if (webView == null)
        {
            return;
        }

        // Runs the script by loading it in the view as a javascript: URL.
        webView.Call("LoadURL", "javascript:" + js);
    }


    public void CallFromJS(string message)
    {

    }

	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {

        // The style is rebuilt on every OnGUI call, with the same background and white text for
        // all button states.
        var style = new GUIStyle();
        var backgroundStyle = new GUIStyleState();
        backgroundStyle.background = ButtonExit;
        backgroundStyle.textColor = Color.white;
        style.alignment = TextAnchor.MiddleCenter;
        style.fontSize = _fontSize;
        style.onNormal = backgroundStyle;
        style.onFocused = backgroundStyle;
        style.onHover = backgroundStyle;
        style.onActive = backgroundStyle;
        style.normal = backgroundStyle;
        
        if (visibility && GUI.Button(new Rect(0, Screen.height - _buttonSize, Screen.width, _buttonSize), ExitButtonLabel, style))
        {
            // The close button counts as a cancel, so the callback receives null.
            CancelCallback();
        }

        if (Application.isEditor)
        {
            GUI.Label(new Rect(_buttonSize, Screen.height / 2 - _buttonSize, Screen.width - _buttonSize * 2, _buttonSize),
                "WebView Object Editor Emulation: Copy String from you browser and pastle here");
            _tokenString = GUI.TextArea(new Rect(_buttonSize, Screen.height / 2, Screen.width - _buttonSize * 2, _buttonSize), _tokenString);

            if (GUI.Button(new Rect(_buttonSize, Screen.height / 2 + _buttonSize, (Screen.width - _buttonSize * 2) / 2, _buttonSize), "Enter"))
            {
                // In the editor, the typed text is passed on as the token, and the object is then
                // destroyed.
                GetTokenCallback(_tokenString);
                _tokenString = string.Empty;
            }

            if (GUI.Button(
                new Rect((Screen.width - _buttonSize * 2) / 2 + _buttonSize, Screen.height / 2 + _buttonSize, (Screen.width - _buttonSize * 2) / 2, _buttonSize), "Cancel"))
            {
                CancelCallback();
            }

        }
    }

}
