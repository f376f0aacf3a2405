/*
 * Holds a web request, its response and an error message together as one request's state.
 */
using System.Net;

namespace MobileEventTracker
{
    public class RequestState
    {
        public WebRequest WebRequest;
        public WebResponse WebResponse;
        public string ErrorMessage;

        /// <summary>
        /// Starts with all three fields null until they are assigned.
        /// </summary>
        public RequestState()
        {
            WebRequest = null;
            WebResponse = null;
            ErrorMessage = null;
        }
    }
}
