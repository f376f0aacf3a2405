/*
 * Keeps the shared list of mail prizes and asks the server to consume them, one message at a time
 * or as a pack. Both public consume methods check connectivity first and answer with
 * CODE_NO_INTERNET when offline. A pack is consumed one message at a time from its last id to its
 * first. Each server reply triggers the next request, and a single success response is sent when
 * the countdown reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ServerDataModel;

public class SocialMessagesHelper 
{
    // Links
	private SocialWorker _sw;
	private SocialData _socialData;
    private List<MailPrize> _messages;

    private Action<BaseResponse> _callback;

	// Inner fields
    private int _callbackCounter = 0;
    private List<int> _messagesInPack;

    public SocialMessagesHelper()
    {
    }

	public void Init (SocialWorker socialWorker, SocialData data, List<MailPrize> prizeList)
	{
		_sw = socialWorker;
		_socialData = data;
		// The list is held by reference, so RefreshList and ReportLogout also change the caller's
		// list.
		_messages = prizeList;
	}

	public void RefreshList (MailPrize[] prizes)
	{
		_messages.Clear ();

		// Duplicate ids in the incoming array are kept only once, and the first occurrence wins.
		for (int i = 0; i < prizes.Length; i++) {
			bool add = true;
			for (int j = 0; j < _messages.Count; j++) {
				if (_messages [j].id == prizes [i].id) {
					add = false;
					break;
				}
			}

			if (add) {
				_messages.Add (prizes [i]);
			}
		}
	}

    public void ReportLogout()
    {
        _messages.Clear();
    }

    public void CounsumeMessage(int messageId, Action<BaseResponse> callback)
    {
        if (_sw.IsInternet())
        {
            _callback = callback;
            Consume(messageId, OnConsumeMessageRequestFinished);
        }
        else
        {
            BaseResponse br = new BaseResponse();
            br.Code = SocialWorker.CODE_NO_INTERNET;
            br.Text = "No Internet";

            callback(br);
        }
    }

    private void Consume(int messageId, Action<string> singleCallback)
    {
        MailPrize prize = null;

        foreach (ServerDataModel.MailPrize mp in _messages)
        {
            if (mp.id == messageId)
            {
                prize = mp;
                break;
            }
        }

		_sw.ServerConnector.SendConsumeMessage (_socialData.Type, _socialData.UserId, messageId, singleCallback);
    }

    /// <summary>
    /// The code is success only when the reply's "result" is true, otherwise -11; the raw reply
    /// becomes the text.
    /// </summary>
    private void OnConsumeMessageRequestFinished(string data)
    {
		JsonObject.JSON json = new JsonObject.JSON(data);

		bool result = json.ToBoolean("result");

		BaseResponse br = new BaseResponse();
		br.Code = result ? Integration.CODE_SUCCESS : -11;
		br.Text = data;
  
		// Consume callback
		_callback(br);

	}

    public void ConsumeMessagePack(System.Collections.Generic.List<int> messages, Action<BaseResponse> callback)
	{
        if (_sw.IsInternet())
        {
            if (messages.Count > 0)
            {
                // The countdown starts at the pack size and each reply lowers it, so a pack of
                // three ids makes three requests.
                _callbackCounter = messages.Count;				
                int lastMessageIndex = messages.Count - 1;				
                Consume(messages[lastMessageIndex], OnConsumeMessageRequestFinishedInPack);
                // Copies the ids, so removing consumed ones does not change the caller's list.
                _messagesInPack = new System.Collections.Generic.List<int>(messages);
                _callback = callback;
            }
            else
            {
                BaseResponse br = new BaseResponse();
                // An empty pack is answered at once and no code is set.
                br.Text = "No messages to cosume";

                callback(br);
            }
        }
        else
        {
            BaseResponse br = new BaseResponse();
            br.Code = SocialWorker.CODE_NO_INTERNET;
            br.Text = "No Internet";

            callback(br);
        }
	}

    private void OnConsumeMessageRequestFinishedInPack(string data)
    {
		JsonObject.JSON json = new JsonObject.JSON(data);

		bool result = json.ToBoolean("result");

        _callbackCounter--;

        // If has all callback
        if (_callbackCounter == 0)
        {
            // Cosume Callback
            if (_callback != null)
            {
                BaseResponse br = new BaseResponse();
                br.Code = Integration.CODE_SUCCESS;

                _callback(br);
            }
        }
        else
        {
            // Drops the id just consumed and sends the new last one; for ids [5, 8, 9] the order
            // is 9, 8, 5.
            _messagesInPack.RemoveAt(_messagesInPack.Count - 1);
            int messagetIndex = _messagesInPack.Count - 1;
            Consume(_messagesInPack[messagetIndex], OnConsumeMessageRequestFinishedInPack);
        }
        }
}
