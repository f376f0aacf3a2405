using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using JsonObject;
using MobileEventTracker;
using UnityEngine;

#pragma warning disable SYSLIB0014 // WebRequest: the transport RequestState is made for.

/// <summary>
/// Sends analytics events over HTTP as its Configuration says: gathered into packets (a JSON array)
/// of up to MaxPackageSize events for PacketUrl, a packet going when it is full or SessionDuration
/// seconds after its first event (game time), and when the application pauses or quits. Each event
/// gets its event_time. A failed send is logged and the events are dropped.
/// </summary>
public class EventTracker : IConfigurable
{
	private const string EVENT_TIME_KEY = "event_time";
	private const string PUMP_NAME = "EventTracker";

	private static EventTracker _instance;

	private readonly List<string> _package = new List<string>();
	private float _packageStart;

	public static EventTracker Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EventTracker();
			}
			return _instance;
		}
	}

	public Configuration Configuration { get; set; }

	public void Send(string json)
	{
		if (Configuration == null)
		{
			Debug.Log("EventTracker: no configuration, event dropped");
			return;
		}
		string ev = Stamp(json);
		// Found by name each time rather than kept, so an object lost with its world is made again;
		// a package left from that world starts its wait anew.
		if (GameObject.Find(PUMP_NAME) == null)
		{
			GameObject go = new GameObject(PUMP_NAME);
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<Pump>();
			_packageStart = Time.realtimeSinceStartup;
		}
		if (_package.Count == 0)
		{
			_packageStart = Time.realtimeSinceStartup;
		}
		_package.Add(ev);
		if (_package.Count >= Configuration.MaxPackageSize)
		{
			Flush(Configuration.UseSyncWebRequests);
		}
	}

	private static string Stamp(string json)
	{
		JSON ev = new JSON(json);
		if (!ev.fields.ContainsKey(EVENT_TIME_KEY))
		{
			ev.fields.Add(EVENT_TIME_KEY, DateTime.Now.ToString(UserData.TIME_PATTERN));
		}
		return ev.serialized;
	}

	private void Tick()
	{
		if (_package.Count > 0 && Time.realtimeSinceStartup - _packageStart >= Configuration.SessionDuration)
		{
			Flush(Configuration.UseSyncWebRequests);
		}
	}

	private void Flush(bool sync)
	{
		if (_package.Count == 0)
		{
			return;
		}
		string body = "[" + string.Join(",", _package) + "]";
		_package.Clear();
		Post(Configuration.PacketUrl, body, sync);
	}

	private static void Post(string url, string body, bool sync)
	{
		RequestState state = new RequestState();
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		try
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.ContentType = "application/json";
			state.WebRequest = request;
			if (sync)
			{
				using (Stream stream = request.GetRequestStream())
				{
					stream.Write(bytes, 0, bytes.Length);
				}
				state.WebResponse = request.GetResponse();
				state.WebResponse.Close();
				return;
			}
			request.BeginGetRequestStream((IAsyncResult written) =>
			{
				try
				{
					using (Stream stream = request.EndGetRequestStream(written))
					{
						stream.Write(bytes, 0, bytes.Length);
					}
					request.BeginGetResponse(OnResponse, state);
				}
				catch (Exception e)
				{
					Fail(state, url, e);
				}
			}, state);
		}
		catch (Exception e)
		{
			Fail(state, url, e);
		}
	}

	private static void OnResponse(IAsyncResult result)
	{
		RequestState state = (RequestState)result.AsyncState;
		try
		{
			state.WebResponse = state.WebRequest.EndGetResponse(result);
			state.WebResponse.Close();
		}
		catch (Exception e)
		{
			Fail(state, state.WebRequest.RequestUri.ToString(), e);
		}
	}

	private static void Fail(RequestState state, string url, Exception e)
	{
		state.ErrorMessage = e.Message;
		Debug.Log("EventTracker: send to " + url + " failed: " + state.ErrorMessage);
	}

	/// <summary>
	/// Gives the tracker the frames, the pause and the quit of the application.
	/// </summary>
	private class Pump : MonoBehaviour
	{
		private void Update()
		{
			Instance.Tick();
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				Instance.Flush(Instance.Configuration.UseSyncWebRequests);
			}
		}

		// The process may end right after, so the last packet goes synchronously.
		private void OnApplicationQuit()
		{
			Instance.Flush(true);
		}
	}
}
