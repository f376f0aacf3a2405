/*
 * Consumes coins from the given friends on the server and reports whether the JSON reply's
 * "result" flag was true.
 */
using System;
using UnityEngine;

public class CoinsRequestsHelper : BaseSocialRequestHelper
{
	public CoinsRequestsHelper()
	{
		
	}
	
	protected override void SendRequest(Action<string> onRequsetFinished)
	{
		_sw.ServerConnector.SendFriendCoinConsume(_socialData.Type, _socialData.UserId, _friendsIds, OnRequestFinished);
	}
	
	protected override void OnRequestFinished(string responce)
	{
		BaseResponse br = new BaseResponse();
		
		// A null or empty reply gives code -11 with no text; otherwise the raw reply becomes the
		// response text.
		if (!string.IsNullOrEmpty(responce))
		{
			JsonObject.JSON json = new JsonObject.JSON(responce);
			
			bool result = json.ToBoolean("result");
			
            br.Code = result ? Integration.CODE_SUCCESS : -11;
            br.Text = responce;
            
            _callback(br);
		}
		else
        {	
		    br.Code = -11;
            
		    _callback(br);
        }
	}
}
