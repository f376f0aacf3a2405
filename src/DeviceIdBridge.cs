using System;
using UnityEngine;

/// <summary>
/// The device's ids for analytics and the app-info window: the Android id and the vendor or
/// advertising id (idfv on iOS, gadid on Android), both SystemInfo's device id here.
/// </summary>
public class DeviceIdBridge : MonoBehaviour
{
	// The ids need no native plug-in to start.
	public void Init()
	{
	}

	public string GetAndroidID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public void Getidfv_gadid(Action<string> callback)
	{
		callback(SystemInfo.deviceUniqueIdentifier);
	}
}
