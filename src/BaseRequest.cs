using System.Collections.Generic;
using JsonObject;

/// <summary>
/// An Amfphp call to the game server. The call's parameters are the method's own parameters,
/// then the user id, then the request key, as in every call ServerConnector builds by hand.
/// </summary>
public class BaseRequest
{
	public string serviceName;
	public string methodName;
	public string userId;
	public string requestKey;
	public object[] parameters;

	public BaseRequest()
	{
		serviceName = string.Empty;
		methodName = string.Empty;
		userId = string.Empty;
		requestKey = string.Empty;
		parameters = new object[0];
	}

	public string ToJsonString()
	{
		List<object> all = new List<object>(parameters);
		all.Add(userId);
		all.Add(requestKey);

		JSON json = new JSON();
		json.fields.Add("serviceName", serviceName);
		json.fields.Add("methodName", methodName);
		json.fields.Add("parameters", all.ToArray());
		return json.serialized;
	}
}
