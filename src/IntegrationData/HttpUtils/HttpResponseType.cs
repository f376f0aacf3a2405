/*
 * Three outcome values for an HTTP response, numbered 0 to 2 by declaration order.
 */
namespace IntegrationData.HttpUtils
{
    public enum HttpResponseType
    {
        Success,
        Error,
        Timeout
    }
}
