using System;
using UnityEngine;

/// <summary>
/// The device's ids for analytics and the app-info window: the Android id and the vendor or
/// advertising id (idfv on iOS, gadid on Android), both taken from SystemInfo.
/// </summary>
public class DeviceIdBridge : MonoBehaviour
{
	private string _androidId;
	private string _idfvGadid;

	public void Init()
	{
		_androidId = SystemInfo.deviceUniqueIdentifier;
		_idfvGadid = SystemInfo.deviceUniqueIdentifier;
	}

	public string GetAndroidID()
	{
		return _androidId;
	}

	public void Getidfv_gadid(Action<string> callback)
	{
		callback(_idfvGadid);
	}
}
