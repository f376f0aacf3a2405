/*
 * Sends notifications to the chosen friends through the server connector and maps the reply's
 * "result" flag to success or code -11.
 */
using System;
using UnityEngine;

public class LiveRequestsHelper : BaseSocialRequestHelper
{
	public LiveRequestsHelper()
	{

	}

    protected override void OnRequestFinished(string responce)
    {
        BaseResponse br = new BaseResponse();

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

    /// <summary>
    /// The base class passes OnRequestFinished here, so virtual dispatch sends the server reply to
    /// the override above.
    /// </summary>
    protected override void SendRequest(Action<string> onRequestFinished)
    {
        _sw.ServerConnector.SendNotifiantions(_socialData.Type, _socialData.UserId, _friendsIds, onRequestFinished);
    }
}
