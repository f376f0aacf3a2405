/*
 * Performs one HTTP POST with Unity's WWW on its own persistent GameObject, reports the outcome to
 * a single callback, then destroys itself. Send either starts the request coroutine and records
 * the start time or, without network reachability, calls back with an empty string and closes at
 * once. Update polls each frame while a start time is set. It calls back with the body on success
 * and with an empty string on error, timeout or a missing request, and each of these finishing
 * branches ends in CloseRequest. A caller therefore gets at most one callback, and an empty string
 * means failure or no data.
 */
using System.Collections;
using System;
using UnityEngine;

public class RequestObject : MonoBehaviour
{
    /// <summary>
    /// Seconds on unscaled real time, so the timeout keeps running when Time.timeScale is zero.
    /// </summary>
    public float timeOut = 30.0f;
    public bool disposeRequest = false;

    private Action<string> _callback;
    private float sendStartTime = 0;
    private WWW request;

	// Use this for initialization
	void Start ()
    {
        // Keeps the request alive across scene loads, so a pending callback still fires after a
        // scene change.
        DontDestroyOnLoad(this.gameObject);
	}

    public void Send(string url, byte[] postData, Action<string> callback = null)
    {
        this._callback = callback;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // A nonzero start time is what makes Update poll; CloseRequest resets it to 0.
            sendStartTime = Time.realtimeSinceStartup;
            StartCoroutine(SendRequest(url, postData));
        }
        else
        {
            request = null;
            if (_callback != null)
            {
                _callback("");
                _callback = null;
            }
            CloseRequest();
        }
    }

    private IEnumerator SendRequest(string url, byte[] postData)
    {
        request = new WWW(url, postData);
        yield return request;
    }

    public void CloseRequest()
    {
        sendStartTime = 0;
        if (request != null)
        {
            if (disposeRequest)
                request.Dispose();
            request = null;
        }
        // Destroy takes effect at the end of the frame, and the zeroed start time stops further
        // polling until then.
        Destroy(this.gameObject);
    }

	// Update is called once per frame
	void Update () {
	    if (sendStartTime > 0)
        {
            if (request != null)
            {
                if (request.isDone)
                {
                    // The finally block runs CloseRequest even if the callback throws, so the
                    // object is still destroyed and the callback is not invoked again.
                    try
                    {
                        if (!string.IsNullOrEmpty(request.error))
                        {
                            Debug.LogError("Game server request error: " + request.error);
                            if (_callback != null)
                            {
                                _callback("");
                                _callback = null;
                            }
                        }
                        else if (_callback != null)
                        {
                            _callback(request.text);
                            _callback = null;
                        }
                    }
                    finally
                    {
                        CloseRequest();
                    }
                }
                else if ((Time.realtimeSinceStartup - sendStartTime) >= timeOut)
                {
                    Debug.LogError("Game server request timeout");
                    try
                    {
                        if (_callback != null)
                        {
                            _callback("");
                            _callback = null;
                        }
                    }
                    finally
                    {
                        CloseRequest();
                    }
                }   
            }
            else
            {
                Debug.LogError("No Internet");
                try
                {
                    if (_callback != null)
                    {
                        _callback("");
                        _callback = null;
                    }
                }
                finally
                {
                    CloseRequest();
                }
            }
        }
	}
}
